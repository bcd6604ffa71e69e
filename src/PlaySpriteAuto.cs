using UnityEngine;

public class PlaySpriteAuto : MonoBehaviour {
	
	public string autoAnimationName;
	public SpriteAnimationManager sprite;
	
	// Update is called once per frame
	void Update () {
		if (!sprite.IsPlaying()) {
			sprite.Play(autoAnimationName, 0);
		}
	}
}
