/*
 * Plays the blink-in or blink-out sprite animation chosen by blink, then destroys its object after
 * transitionTime seconds.
 */
using UnityEngine;

public class SceneTransitionBlink : MonoBehaviour {

	public enum Blink {
		BlinkIn,
		BlinkOut
	}
	
	public Blink blink;
	
	public SpriteAnimationManager sprite;
	
	public float transitionTime;

	// Use this for initialization
	void Start () {
		switch(blink) {
		case Blink.BlinkIn:
			// If no animation has this name, Play falls back to animation index 0.
			sprite.Play("blinkin");
			break;
		case Blink.BlinkOut:
			sprite.Play("blinkout");
			break;
		}
		Destroy(gameObject, transitionTime);
	}
}
