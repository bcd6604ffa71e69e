using UnityEngine;

public class SlowSFXLoop : MonoBehaviour {
	
	public float initialDelay;
	public float repeatTime;
	public int numberOfRepeats;
	float timeTilNext;
	int timesPlayed;
	
	// Use this for initialization
	void Start () {
		timeTilNext = initialDelay;
	}
	
	// Update is called once per frame
	void Update () {
		if(timeTilNext < 0) {
			PlaySFX();
			timeTilNext = repeatTime;
		} else {
			timeTilNext -= Time.deltaTime;
		}
	}
	
	void PlaySFX() {
		if (numberOfRepeats > timesPlayed) {
			audio.Play();
			timesPlayed++;
		}
	}
}
