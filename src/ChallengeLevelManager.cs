/*
 * Runs an endless collection round in which shinies spawn one at a time at the spawn point
 * furthest from the player. Each grab raises the count and schedules the next spawn. The best
 * count for each level is kept in PlayerPrefs under levelName. When the player dies, PlayerDied
 * shows the scoreboard after 1.1 seconds and restarts the scene after 3.6 seconds. Each spawned
 * shiny is given this manager so that it can report its grab back.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeLevelManager : MonoBehaviour 
{
	
	public string levelName;
	
	public List<Transform> shinyPositions = new List<Transform>(); 
	
	public TwoDRoundPhysicsDude player;
	public SceneTransition sceneTransition;
	
	public GameObject shinyPopupText;
	public GameObject shinyAppearPFX;
	public GameObject shinyObject;
	
	public GameObject newRecordPFX;
	
	public GameObject finalScoreboard;
	public TextMesh finalScoreText;
	public TextMesh topScoreText;
	public TextMesh levelNameText;
	public TextMesh newRecordText;
	
	public float firstShinyDelay = 1f;
	public float nextShinyDelay = 1f;
	
	private int recordToBeat;
	private int shinyCount;
	
	private string scoreString;
	
	bool brokeTheOldRecord = false;
	
	void Start () {
		levelNameText.text = levelName;
		// The scoreboard stays parked far off-screen until ShowScoreboard moves it to the origin.
		finalScoreboard.transform.position = Vector3.left * 9999;
		Invoke("SpawnShiny", firstShinyDelay);
		
		// A level with no saved record reads 0, so the first grab already beats it.
		recordToBeat = PlayerPrefs.GetInt(levelName);
	}
		
	void SpawnShiny()
	{
		Transform spawnPos = FindFurthestShinySpawn();
		
		if(shinyAppearPFX != null)
			Instantiate(shinyAppearPFX, spawnPos.position, Quaternion.identity);
		
		Quaternion direction;
		
		// With equal odds the shiny heads roughly right (-35 to 35 degrees) or roughly left (145
		// to 215).
		if(Random.value >= 0.5f)
			direction = Quaternion.Euler(0, 0, Random.Range(-35, 35));
		else
			direction = Quaternion.Euler(0, 0, Random.Range(145, 215));
		
		GameObject newShiny = Instantiate(shinyObject, spawnPos.position, direction) as GameObject;
		
		// Communicate manager to shiny, so shiny can tell manager it was grabbed
		ShinyMover sm = newShiny.GetComponent<ShinyMover>();
		sm.SetChallengeLevelManager(this);
	}
	
	void RestartLevel()
	{
		sceneTransition.RestartScene();
	}
	
	Transform FindFurthestShinySpawn()
	{
		// At least one spawn point is required; only a strictly greater distance replaces the
		// pick, so ties keep the earlier entry.
		Transform spawnPos = shinyPositions[0];
		float maxDistance = 0f;
		float thisDistance = 0f;
		foreach(Transform pos in shinyPositions)
		{
			thisDistance = Vector3.Distance(player.transform.position, pos.position);
			if(thisDistance > maxDistance)
			{
				spawnPos = pos;
				maxDistance = thisDistance;
			}
		}
		
		return spawnPos;
	}
	
	public void PlayerDied()
	{
		// ShinyWasGrabbed may have overwritten the record, so it is read again here to show the
		// new best.
		recordToBeat = PlayerPrefs.GetInt(levelName);
		
		if(brokeTheOldRecord)
			newRecordText.text = "NEW RECORD!!";
		else
			newRecordText.text = string.Empty;
		
		Invoke("ShowScoreboard", 1.1f);
		Invoke("RestartLevel", 3.6f);
	}
	
	public void ShowScoreboard()
	{
		finalScoreboard.transform.position = Vector3.zero;
		finalScoreText.text = "Final Score: " + shinyCount.ToString();
		topScoreText.text = "High Score: " + recordToBeat.ToString();
	}
	
	public void ShinyWasGrabbed(Vector3 grabPosition)
	{				
		shinyCount++;
		
		// The comparison is against the record read at start, so the effect plays once but the
		// stored best is rewritten on every later grab.
		if(shinyCount > recordToBeat)
		{
			if(brokeTheOldRecord == false)
			{
				Vector3 center = Vector3.zero;
				Instantiate(newRecordPFX, center, Quaternion.identity);
				brokeTheOldRecord = true;
			}
			
			PlayerPrefs.SetInt(levelName, shinyCount);
		}
		
		// Shiny popup text
		GameObject popupText = Instantiate (shinyPopupText, grabPosition, Quaternion.identity) as GameObject;
		popupText.SendMessage("SetNumber", shinyCount, SendMessageOptions.RequireReceiver);
		
		// Invoke the next shiny
		Invoke ("SpawnShiny", nextShinyDelay);
	}
}
