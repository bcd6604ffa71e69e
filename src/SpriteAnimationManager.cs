/*
 * Animates a sprite sheet by moving the material's texture offset to one cell per frame. Awake
 * reads the sheet and maps animation names to indices, Start precomputes the UV offset of every
 * cell, and Update advances currFrame at the current animation's FPS and applies its offset. Play
 * and StopAtFrame start and end animations, and Update also calls StopAtFrame when a non-looping
 * animation ends. Frames are numbered row by row from the top-left cell.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpriteAnimationManager : MonoBehaviour {
	
	[System.Serializable]
	public class SpriteAnimation {
		
		public string name;
		/// <summary>
		/// Inclusive frame indices into framePositions; forward playback runs from startFrame to
		/// endFrame and reverse playback the other way.
		/// </summary>
		public int startFrame;
		public int endFrame;
		/// <summary>
		/// The frame delay is 1/FPS, so an FPS of 0 gives an infinite delay and the frame never
		/// advances.
		/// </summary>
		public float FPS;
		public bool loop;
		/// <summary>
		/// Ping-pong bounces between startFrame and endFrame forever and ignores loop and reverse.
		/// </summary>
		public bool pingPong;
		public bool reverse;
		
		public SpriteAnimation( string name, int startFrame, int endFrame, float FPS, bool loop, bool pingPong = false, bool reverse = false) {
			this.name = name;
			this.startFrame = startFrame;
			this.endFrame = endFrame;
			this.FPS = FPS;
			this.loop = loop;
			this.pingPong = pingPong;
			this.reverse = reverse;
		}
	}
	
	public SpriteAnimation[] animations;
	
	Texture spritesheet;
	
	int frameWidth;
	int frameHeight;
	float xPixelsWidth;
	/// <summary>
	/// Grid size in cells; each must be at least 1, because Awake divides the texture size by them
	/// as integers.
	/// </summary>
	public int framesX;
	public int framesY;

    float excessXPixelsRightSide = 0;
    float manualXOffsetFix = 0;
    bool lockRotation = false;
	
	/// <summary>
	/// Fraction of the sheet width that holds frames; the rest is excess pixels on the right.
	/// </summary>
	float xPercentUsed;
	
	float timeTilNextFrame;
	bool isPlaying;
	bool looping;
	int currFrame;
	
	float tileIncrementX;
	float tileIncrementY;
	
	SpriteAnimation currAnim;
    /// <summary>
    /// -1 means no animation, so the next Play call always sets up a fresh animation.
    /// </summary>
    int currAnimNum;
	
	Vector2[] framePositions;
	
	Quaternion origRotation;
	
	float framesXfloat;
	float framesYfloat;
	
	bool backwardsPong;
	
	/// <summary>
	/// Add throws if two animations share a name.
	/// </summary>
	Dictionary<string, int> animationNames = new Dictionary<string, int>();
	
	void Awake () {
		spritesheet = renderer.material.mainTexture;
		frameWidth = spritesheet.width/framesX;
		frameHeight = spritesheet.height/framesY;
		xPixelsWidth = spritesheet.width;
		framesXfloat = framesX;
		framesYfloat = framesY;
		
		for (int i = 0; i < animations.Length; i++) {
			animationNames.Add(animations[i].name, i);
		}
		
		// Needs at least one animation, or indexing [0] throws.
		currAnim = animations[0];
		currFrame = 0;
		isPlaying = false;
		currAnimNum = -1;
	}
	
	void Start() {
        // For example, a 512-pixel sheet with 32 excess pixels gives 1 - 32/512 = 0.9375.
        if (excessXPixelsRightSide != 0 && xPixelsWidth != 0) {
		xPercentUsed = 1f - (excessXPixelsRightSide/xPixelsWidth);
        } else {
            xPercentUsed = 1;
        }
		
		if (lockRotation) {
			origRotation = transform.rotation;
		}
		
		if (framesX != 0 && framesY != 0) {
			// For example, framesX 4 with the full width used gives a step of 0.25 per column.
			tileIncrementX = xPercentUsed/framesXfloat;
			tileIncrementY = 1f/framesYfloat;
		} else {
			Debug.Log("Division by zero! You must have at least 1 X and 1 Y frame.");
		}
		
		framePositions = new Vector2[framesX * framesY];
		
		int frameNumber = 0;
		
		// UV y grows upward, so starting at the highest row puts the top-left cell at frame 0; a
		// 4×2 sheet gives frames 0 to 3 at y 0.5 and frames 4 to 7 at y 0.
		for (int currentFrameY = framesY - 1; currentFrameY >= 0; currentFrameY--) {
			for (int currentFrameX = 0; currentFrameX < framesX; currentFrameX++) {
				framePositions[frameNumber] = new Vector2(currentFrameX * tileIncrementX + manualXOffsetFix, currentFrameY * tileIncrementY);
                frameNumber++;
			}
		}
		
		// Scaling to one cell makes each offset show exactly one frame.
		renderer.material.mainTextureScale = new Vector2(1f/framesXfloat, 1f/framesYfloat);
	}
	
	void Update() {
		if (lockRotation) {
			transform.rotation = origRotation;
		}
		
		if (isPlaying && currAnim != null && !currAnim.pingPong) {
			timeTilNextFrame -= Time.deltaTime;
			
			if (timeTilNextFrame <= 0) {
				
				// A looping forward animation jumps from endFrame back to startFrame.
				if (currAnim.loop && !currAnim.reverse) {
					if (currFrame == currAnim.endFrame) {
						currFrame = currAnim.startFrame;
						timeTilNextFrame = 1f/currAnim.FPS;
					} else {
						currFrame++;
						timeTilNextFrame = 1f/currAnim.FPS;
					}
				}  else if (!currAnim.reverse) {
					// Stopping clears currAnim, so later Updates skip stepping but still draw the
					// final frame.
					if (currFrame == currAnim.endFrame) {
						StopAtFrame(currAnim.endFrame);
					} else {
						currFrame++;
						timeTilNextFrame = 1f/currAnim.FPS;
					}
				} else if (currAnim.loop && currAnim.reverse) {
					// A looping reverse animation jumps from startFrame back to endFrame.
					if (currFrame == currAnim.startFrame) {
						currFrame = currAnim.endFrame;
						timeTilNextFrame = 1f/currAnim.FPS;
					} else {
						currFrame--;
						timeTilNextFrame = 1f/currAnim.FPS;
					}
				}  else if (currAnim.reverse) {
					if (currFrame == currAnim.startFrame) {
						StopAtFrame(currAnim.startFrame);
					} else {
						currFrame--;
						timeTilNextFrame = 1f/currAnim.FPS;
					}
				}
				
			}
		} else if (isPlaying && currAnim != null && currAnim.pingPong) {
			timeTilNextFrame -= Time.deltaTime;
			
			if (timeTilNextFrame <= 0) {
				// For example, with start 2 and end 4 the frames go 2, 3, 4, 3, 2, 3 and so on,
				// and backwardsPong keeps the direction between the two ends.
				if (currFrame == currAnim.endFrame) {
					currFrame --;
					backwardsPong = true;
					timeTilNextFrame = 1f/currAnim.FPS;
				} else if (currFrame == currAnim.startFrame) {
					currFrame ++;
					backwardsPong = false;
					timeTilNextFrame = 1f/currAnim.FPS;
				} else if (backwardsPong) {
					currFrame--;
					timeTilNextFrame = 1f/currAnim.FPS;
				} else {
					currFrame ++;
					timeTilNextFrame = 1f/currAnim.FPS;
				}
			}
		}
		
		// Runs every frame even when stopped, so the last frame stays displayed.
		SetPosition(currFrame);
		
	}
	
	public bool IsPlaying() {
		return isPlaying;
	}
	
	public int CurrentFrame() {
		return currFrame;
	}
	
	/// <summary>
	/// No bounds check: the frame must be below framesX * framesY.
	/// </summary>
	public void SetPosition(int currFrame) {
		renderer.material.mainTextureOffset = new Vector2(framePositions[currFrame].x, framePositions[currFrame].y);
	}
	
	/// <summary>
	/// A known name wins; otherwise animationNumber is used. Calling Play for the animation already
	/// playing changes nothing, so calling it every frame does not restart it. An out-of-range
	/// index shows animation 0 from frame 0 but leaves currAnimNum unchanged, so the next call sets
	/// it up again.
	/// </summary>
	public void Play(string animationName = "", int animationNumber = 0) {
        isPlaying = true;
        int animationNum = 0;
        if (animationName != string.Empty && animationNames.ContainsKey(animationName)) {
            animationNum = animationNames[animationName];
        } else {
        	animationNum = animationNumber;
        }
        	
        if(animationNum != currAnimNum) {
            if(animationNum < animations.Length) {
                currAnim = animations[animationNum];
                currAnimNum = animationNum;
                if (!currAnim.reverse) {
                    currFrame = animations[animationNum].startFrame;
                } else {
                	currFrame = animations[animationNum].endFrame;
             	}
            } else {
                currAnim = animations[0];
                currFrame = 0;
            }
            // The first step happens one frame period after Play.
            timeTilNextFrame = 1f/currAnim.FPS;
        }
    }
	
	/// <summary>
	/// -1 keeps the current frame. Resetting currAnimNum lets a later Play restart the same
	/// animation.
	/// </summary>
	public void StopAtFrame(int frame = -1) {
		if (frame != -1) {
			currFrame = frame;
		}
		
		isPlaying = false;
		timeTilNextFrame = 0;
		currAnimNum = -1;
        currAnim = null;
	}

}
