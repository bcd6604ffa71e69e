/*
 * Spawns a transition-in effect on Awake and a transition-out effect before each scene change,
 * restart or quit, then performs that action after delayBeforeLoad seconds through Invoke. Effects
 * are placed 3 units in front of the main camera.
 */
using UnityEngine;

public class SceneTransition : MonoBehaviour {
	
	public GameObject transitionInTexture;
	public GameObject transitionOutTexture;

	/// <summary>
	/// These hold the target until the delayed load runs; a second call before then overwrites
	/// them.
	/// </summary>
	int newLevelInt;
	string newLevelName = string.Empty;
	public float delayBeforeLoad = 1f;
	
	public void Awake() {
		PlayTransitionIn();
	}
	
	public void PlayTransitionIn () {
		Instantiate(transitionInTexture, Camera.main.transform.position + Vector3.forward*3, Quaternion.identity);
	}
	
	public void PlayTransitionOut () {
		Instantiate(transitionOutTexture, Camera.main.transform.position + Vector3.forward*3, Quaternion.identity);
	}
	
	public void LoadLevelByName() {
		Application.LoadLevel(newLevelName);
	}

	public void LoadLevelByInt() {
		Application.LoadLevel(newLevelInt);
	}
	
	void FinalQuit () {
		Application.Quit();
	}
	
	public void ChangeScene (string newLevel) {
		PlayTransitionOut();
		newLevelName = newLevel;
		Invoke("LoadLevelByName", delayBeforeLoad);
	}
	
	public void RestartScene () {
		PlayTransitionOut();
		newLevelInt = Application.loadedLevel;
		Invoke("LoadLevelByInt", delayBeforeLoad);
	}
	
	public void TransitionToQuit () {
		PlayTransitionOut();
		Invoke("FinalQuit", delayBeforeLoad);
	}
}
