/*
 * Runs a three-entry title menu (start, credits, quit) with a particle highlight. Input is only
 * read in Main state, which begins when UnhideMenu is called, because the state field starts at
 * Hidden. The first entry either starts the level from saved progress in PlayerPrefs "level" or,
 * once 20 or more is saved, lets left and right pick any level from 0 to 19. Scene loads and
 * quitting go through the SceneTransition found by tag. Holding a direction steps once at once,
 * then after 0.45 s, then every 0.15 s.
 */
using UnityEngine;

public class MainMenuScreen : MonoBehaviour {

	/// <summary>
	/// Update reacts only in Main and Credits. Waiting covers the 1.4 s transition delays, and
	/// Hidden is the field's default value, so input is ignored until UnhideMenu runs.
	/// </summary>
	public enum State {
		Hidden,
		Waiting,
		Main,
		Credits
	}

	/// <summary>
	/// Serializable so levelInfos can be filled in the inspector; the constructor is private, so
	/// entries come only from serialized data.
	/// </summary>
	[System.Serializable]
	public class LevelInfo {
		
		/// <summary>
		/// Compared with the saved "level" value in FindFurthestLevel and with levelSelectNum in
		/// ConfirmCurrentOption.
		/// </summary>
		public int levelNumber;
		public string levelName;
		public GameObject jukebox;
		
		LevelInfo(int levelNumber, string levelName, GameObject jukebox) {
			this.levelNumber = levelNumber;
			this.levelName = levelName;
			this.jukebox = jukebox;
		}
	}

	/// <summary>
	/// Scene loaded by the first entry when no progress is saved.
	/// </summary>
	public string startingLevel;

	public LevelInfo[] levelInfos;
	
	public TextMesh startText;
	public AudioClip switchSFX;
	public AudioClip confirmSFX;
	public GameObject highlightPFX;
	public GameObject confirmPyrePFX;
	public GameObject menuCreditsObj;
	
	/// <summary>
	/// Indexed by currentSelection, so it needs at least numberOfSelections entries, in the order
	/// start, credits, quit, as ConfirmCurrentOption expects.
	/// </summary>
	public Transform[] highlightPositions;
	
	public SceneTransition sceneTransitionManager;
	int currentSelection;
	bool choiceMade = false;
	/// <summary>
	/// Selections wrap within 0 to numberOfSelections-1.
	/// </summary>
	int numberOfSelections = 3;
		
	/// <summary>
	/// The jukebox present when the menu starts; it is destroyed only when a level's own jukebox is
	/// spawned in its place.
	/// </summary>
	GameObject jukeboxToDestroy;
	GameObject currentMenuCreditsObj;
	State state;
	
	string levelToLoad;
	/// <summary>
	/// Picked with left and right once gameUnlocked is set; it wraps within 0 to 19.
	/// </summary>
	int levelSelectNum;
	bool gameUnlocked;
	GameObject jukeboxToLoad;
	
	/// <summary>
	/// Counts down while a direction is held; the next repeat step fires when it reaches 0 or less.
	/// </summary>
	float timeUntilNextMenuSelectionWhileHoldingButton;
	float timeBetweenMenuSelectionsWhileHoldingButton = .15f;
	bool holdingButton = false;
	
	// Use this for initialization
	void Start () {
		// Throws if no object carries the SceneTransitionManager tag.
		sceneTransitionManager = GameObject.FindGameObjectWithTag("SceneTransitionManager").GetComponent<SceneTransition>();
		jukeboxToDestroy = GameObject.FindGameObjectWithTag("Jukebox"); //stupid hack just to prevent duplicate jukeboxes
		// Must run before the first frame so startText and levelToLoad are set before any confirm.
		FindFurthestLevel();
		// Puts the highlight on the first entry without playing the switch sound.
		SwitchOption(0, false);
	}

	// Update is called once per frame
	void Update () {
		switch(state) {
		case State.Main:
			if (Time.timeSinceLevelLoad > .5f && !choiceMade) {// this fixes a bug with the alpha joystick, probably to do with being on the same axis as the mouse and generating spurious input.
				// Up moves toward entry 0 and wraps from 0 to 2. A fresh press steps at once and
				// arms the 0.45 s delay, and later frames count down and step every 0.15 s while
				// held.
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
						timeUntilNextMenuSelectionWhileHoldingButton -= Time.deltaTime;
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
						timeUntilNextMenuSelectionWhileHoldingButton -= Time.deltaTime;
					}
				} else if (gameUnlocked && Input.GetAxisRaw("Horizontal") == 1 && currentSelection == 0) {
					
					// Right changes the level only while the start entry is selected; for example
					// 19 becomes 20 and then wraps to 0 below.
					if (!holdingButton) {
						levelSelectNum++;
						StartButtonHold();
					} else if (holdingButton && timeUntilNextMenuSelectionWhileHoldingButton <= 0) {
						levelSelectNum++;
						timeUntilNextMenuSelectionWhileHoldingButton = timeBetweenMenuSelectionsWhileHoldingButton;
					} else if (holdingButton) {
						timeUntilNextMenuSelectionWhileHoldingButton -= Time.deltaTime;
					}
					
					
					if (levelSelectNum >= 20) {
						levelSelectNum = 0;
					}
					startText.text = "Select Level: < " + levelSelectNum + " >";
				} else if (gameUnlocked && Input.GetAxisRaw("Horizontal") == -1 && currentSelection == 0) {
					
					// Left takes 0 to -1, which the check below turns into 19.
					if (!holdingButton) {
						levelSelectNum--;
						StartButtonHold();
					} else if (holdingButton && timeUntilNextMenuSelectionWhileHoldingButton <= 0) {
						levelSelectNum--;
						timeUntilNextMenuSelectionWhileHoldingButton = timeBetweenMenuSelectionsWhileHoldingButton;
					} else if (holdingButton) {
						timeUntilNextMenuSelectionWhileHoldingButton -= Time.deltaTime;
					}
					
					
					
					if (levelSelectNum < 0) {
						levelSelectNum = 19;
					}
					startText.text = "Select Level: < " + levelSelectNum + " >";
				} else if (Input.GetButtonDown("Jump")) {
					// The hold is cleared before confirming, so the selection state is fresh if
					// input is enabled again.
					ResetButtonHold();
					ConfirmCurrentOption();
				} else {
					// Any frame with no direction releases the hold, so the next press steps
					// immediately.
					ResetButtonHold();
				}
			}
			break;
			
		case State.Credits:
			// In Credits, Jump starts the delayed return to the menu.
			if (Input.GetButtonDown("Jump")) {
				ReturnToMainState();
			}
			break;
		}
	}
	
	void FindFurthestLevel() {
		// GetInt gives 0 when the key is missing, so a new player gets "Start Game" and
		// startingLevel. At 20 or more, the level is chosen at confirm time instead. Otherwise the
		// matching LevelInfo supplies the scene and jukebox, and if none matches, levelToLoad
		// keeps its earlier value.
		int furthestLevel = PlayerPrefs.GetInt("level");
		if (furthestLevel <= 0) {
			levelToLoad = startingLevel;
			startText.text = "Start Game";
		} else if (furthestLevel >= 20) {
			// levelSelectNum is still 0 here, so this reads "Select Level: < 0 >".
			startText.text = "Select Level: < " + levelSelectNum + " >";
			gameUnlocked = true;
		} else {
			foreach (LevelInfo levelInfo in levelInfos) {
				if (levelInfo.levelNumber == furthestLevel) {
					levelToLoad = levelInfo.levelName;
					startText.text = "Start Game: " + levelInfo.levelNumber;
					jukeboxToLoad = levelInfo.jukebox;
				}
			}
		}
	}
	
	/// <summary>
	/// No range check; optionNumber indexes highlightPositions directly.
	/// </summary>
	public void SwitchOption(int optionNumber, bool playSFX = true) {
		currentSelection = optionNumber;
		if  (playSFX) {
			audio.PlayOneShot(switchSFX);
		}
		highlightPFX.transform.position = highlightPositions[currentSelection].position;
	}

	public void ConfirmCurrentOption() {
		// Maps the chosen level number to its scene and jukebox. If no LevelInfo matches,
		// levelToLoad and jukeboxToLoad keep their earlier values.
		if (gameUnlocked) {
			foreach (LevelInfo levelInfo in levelInfos) {
				if (levelInfo.levelNumber == levelSelectNum) {
					levelToLoad = levelInfo.levelName;	
					jukeboxToLoad = levelInfo.jukebox;
				}
			}
		}
		
		// Blocks all Main-state input until ReturnToMainState2 clears it.
		choiceMade = true;
		audio.PlayOneShot(confirmSFX);
		KickUpTheFire();
		switch(currentSelection) {
		case 0:
			// The new jukebox is spawned before the old one is removed; without a jukeboxToLoad
			// the old one is kept.
			if (jukeboxToLoad != null) {
				Instantiate(jukeboxToLoad, Vector3.zero, Quaternion.identity);
				if (jukeboxToDestroy != null) {
					Destroy(jukeboxToDestroy); //stupid hack just to prevent duplicate jukeboxes
				}
			}
			sceneTransitionManager.ChangeScene(levelToLoad);
			break;
			
		case 1:
			StartCreditsState();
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
	/// Moves the menu to the origin and turns on input 0.2 s later.
	/// </summary>
	public void UnhideMenu() {
		transform.position = Vector3.zero;
		Invoke("UnlockMainControls", .2f);
	}

	void UnlockMainControls() {
		state = State.Main;
	}

	/// <summary>
	/// The outgoing effect plays at once, Waiting blocks input, and 1.4 s later the credits appear.
	/// </summary>
	void StartCreditsState() {
		sceneTransitionManager.PlayTransitionOut();
		state = State.Waiting;
		Invoke("StartCreditsState2", 1.4f);
	}

	void StartCreditsState2() {
		state = State.Credits;
		// Moves the menu 999 units to the left instead of disabling it, so the same object returns
		// later.
		transform.position = Vector3.left * 999f;
		currentMenuCreditsObj = Instantiate(menuCreditsObj, Vector3.zero, Quaternion.identity) as GameObject;
	}

	/// <summary>
	/// The return mirrors StartCreditsState, with the same 1.4 s wait.
	/// </summary>
	void ReturnToMainState () {
		sceneTransitionManager.PlayTransitionOut();
		state = State.Waiting;
		Invoke("ReturnToMainState2", 1.4f);
	}

	void ReturnToMainState2 () {
		state = State.Main;
		transform.position = Vector3.zero;
		// Clearing choiceMade here is what lets the menu accept input again after credits.
		choiceMade = false;
		Destroy(currentMenuCreditsObj);
	}
	
	void ResetButtonHold() {
		holdingButton = false;
		timeUntilNextMenuSelectionWhileHoldingButton = 0f;
	}
	
	/// <summary>
	/// The first repeat waits 3 × 0.15 = 0.45 s, and later repeats wait 0.15 s.
	/// </summary>
	void StartButtonHold() {
		holdingButton = true;
		timeUntilNextMenuSelectionWhileHoldingButton = timeBetweenMenuSelectionsWhileHoldingButton*3f;
	}
}
