/*
 * Runs a three-entry pause menu (resume, go to the "Main Menu" scene, quit) with the same
 * highlight, wrap-around and hold-to-repeat logic as the title menu. The hold timers count
 * unscaled time, so repeat speed does not depend on Time.timeScale. Confirming locks further input
 * and restores timeScale to 1 before acting, and resuming removes the menu by destroying its own
 * GameObject.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour {
	
	public AudioClip switchSFX;
	public AudioClip confirmSFX;
	public GameObject highlightPFX;
	public GameObject confirmPyrePFX;
	
	public Transform[] highlightPositions;
	
	public SceneTransition sceneTransitionManager;
	int currentSelection;
	bool choiceMade = false;
	int numberOfSelections = 3;
	
	float timeUntilNextMenuSelectionWhileHoldingButton;
	float timeBetweenMenuSelectionsWhileHoldingButton = .15f;
	bool holdingButton = false;
	
	// Use this for initialization
	void Start () {
		sceneTransitionManager = GameObject.FindGameObjectWithTag("SceneTransitionManager").GetComponent<SceneTransition>();
		SwitchOption(0, false);
	}

	// Update is called once per frame
	void Update () {
		// No state machine here: input is live from 0.5 s after the level loads until a choice is
		// made.
		if (Time.timeSinceLevelLoad > .5f && !choiceMade) {// this fixes a bug with the alpha joystick, probably to do with being on the same axis as the mouse and generating spurious input.
			if (Input.GetAxisRaw("Vertical") == 1) {
				if (!holdingButton) {
					if (currentSelection == 0) {
						SwitchOption(numberOfSelections-1);
					} else {
						SwitchOption(currentSelection-1);
					}
					StartButtonHold();
				} else if (holdingButton && timeUntilNextMenuSelectionWhileHoldingButton <= 0) {
					if (currentSelection == 0) {
						SwitchOption(numberOfSelections-1);
					} else {
						SwitchOption(currentSelection-1);
					}
					timeUntilNextMenuSelectionWhileHoldingButton = timeBetweenMenuSelectionsWhileHoldingButton;
				} else if (holdingButton) {
					// Unscaled time keeps the repeat delay counting at any timeScale.
					timeUntilNextMenuSelectionWhileHoldingButton -= Time.unscaledDeltaTime;
				}
			} else if (Input.GetAxisRaw("Vertical") == -1) {
				if (!holdingButton) {
					if (currentSelection == numberOfSelections-1) {
						SwitchOption(0);
					} else {
						SwitchOption(currentSelection+1);
					}
					StartButtonHold();
				} else if (holdingButton && timeUntilNextMenuSelectionWhileHoldingButton <= 0) {
					if (currentSelection == numberOfSelections-1) {
						SwitchOption(0);
					} else {
						SwitchOption(currentSelection+1);
					}
					timeUntilNextMenuSelectionWhileHoldingButton = timeBetweenMenuSelectionsWhileHoldingButton;
				} else if (holdingButton) {
					timeUntilNextMenuSelectionWhileHoldingButton -= Time.unscaledDeltaTime;
				}
			}else if (Input.GetButtonDown("Jump")) {
				ResetButtonHold();
				ConfirmCurrentOption();
			} else {
				ResetButtonHold();
			}
		}
	}
	
	public void SwitchOption(int optionNumber, bool playSFX = true) {
		currentSelection = optionNumber;
		if  (playSFX) {
			audio.PlayOneShot(switchSFX);
		}
		highlightPFX.transform.position = highlightPositions[currentSelection].position;
	}

	public void ConfirmCurrentOption() {
		choiceMade = true;
		audio.PlayOneShot(confirmSFX);
		// Restored before every option, so resumed play and the scene transition's delayed Invoke
		// both run at normal speed.
		Time.timeScale = 1f;
		switch(currentSelection) {
		case 0:
			// Resuming consists only of destroying this object, so nothing else is reset here.
			Unpause();
			break;
			
		case 1:
			sceneTransitionManager.ChangeScene("Main Menu");
			break;
			
		case 2:
			sceneTransitionManager.TransitionToQuit();
			break;
		}
	}
	
	public void KickUpTheFire() {
		Instantiate(confirmPyrePFX, highlightPositions[currentSelection].position, Quaternion.identity);
	}
	
	/// <summary>
	/// Destroying the whole GameObject also removes the highlight and selection state with it.
	/// </summary>
	public void Unpause () {
		Destroy(this.gameObject);
	}
	
	void ResetButtonHold() {
		holdingButton = false;
		timeUntilNextMenuSelectionWhileHoldingButton = 0f;
	}
	
	/// <summary>
	/// The first repeat waits 0.45 s, and later repeats wait 0.15 s.
	/// </summary>
	void StartButtonHold() {
		holdingButton = true;
		timeUntilNextMenuSelectionWhileHoldingButton = timeBetweenMenuSelectionsWhileHoldingButton*3f;
	}
}
