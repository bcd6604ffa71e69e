/*
 * Runs a level in which the player must collect shinyCount shinies, spawned one at a time at the
 * spawn point furthest from the player. Each grab pops up how many shinies remain. The last grab
 * triggers victory, which destroys every Danger-tagged object with an effect and loads nextLevel
 * 1.5 seconds later. A death restarts the scene unless the level is already won.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelManager : MonoBehaviour 
{	
	public string nextLevel;
	
	public List<Transform> shinyPositions = new List<Transform>(); 
	
	public TwoDRoundPhysicsDude player;
	public SceneTransition sceneTransition;
	
	public GameObject shinyPopupText;
	public GameObject victoryFX;
	public GameObject enemyDestroyPFX;
	public GameObject shinyAppearPFX;
	public GameObject shinyObject;
	
	public int shinyCount;
	private int nextShiny;
	
	public float firstShinyDelay = 1f;
	public float nextShinyDelay = 1f;
	
	private float currentScore;
	
	private string scoreString;
	
	bool won;
	
	void Start () {
		Invoke ("SpawnShiny", firstShinyDelay);
		currentScore = 0f;
	}
	
	void Update()
	{
		// Accumulates the elapsed level time in seconds.
		currentScore += Time.deltaTime;
	}
		
	void SpawnShiny()
	{
		Transform spawnPos = FindFurthestShinySpawn();
		
		if(shinyAppearPFX != null)
			Instantiate(shinyAppearPFX, spawnPos.position, Quaternion.identity);
		
		Quaternion direction;
		
		// This uses the same launch spread as the challenge mode: roughly right or roughly left,
		// with equal odds.
		if(Random.value >= 0.5f)
			direction = Quaternion.Euler(0, 0, Random.Range(-35, 35));
		else
			direction = Quaternion.Euler(0, 0, Random.Range(145, 215));
		
		GameObject newShiny = Instantiate(shinyObject, spawnPos.position, direction) as GameObject;
		
		// Communicate manager to shiny, so shiny can tell manager it was grabbed
		ShinyMover sm = newShiny.GetComponent<ShinyMover>();
		sm.SetLevelManager(this);
		
	}
	
	void LevelVictory()
	{
		won = true;
		
		// Nice effect here for fun
		GameObject[] dangers = GameObject.FindGameObjectsWithTag ("Danger");
		foreach(GameObject danger in dangers)
		{
			Instantiate(enemyDestroyPFX, danger.transform.position, Quaternion.identity);
			Destroy(danger);
		}
		
		Instantiate(victoryFX, Vector3.zero, Quaternion.identity);
		
		Invoke("LoadNextLevel", 1.5f);
	}
	
	void LoadNextLevel()
	{
		sceneTransition.ChangeScene(nextLevel);
	}
	
	void RestartLevel()
	{
		sceneTransition.RestartScene();
	}
	
	Transform FindFurthestShinySpawn()
	{
		// At least one spawn point is required; ties keep the earlier entry.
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
		if(won == false)
			Invoke("RestartLevel", 1.5f);
	}
	
	public void ShinyWasGrabbed(Vector3 grabPosition)
	{		
		nextShiny++;
		
		// Shiny popup text
		GameObject popupText = Instantiate (shinyPopupText, grabPosition, Quaternion.identity) as GameObject;
		// The popup shows how many shinies are still needed; e.g. with 5 to collect, the second
		// grab shows 3.
		popupText.SendMessage("SetNumber", (shinyCount - nextShiny), SendMessageOptions.RequireReceiver);
		
		// Check for win
		if(nextShiny >= shinyCount)
		{
			// The flag is set now rather than waiting for LevelVictory, so a death during the
			// victory delay does not restart the level.
			won = true;
			Invoke ("LevelVictory", nextShinyDelay);
		}
		
		// Invoke the next shiny
		else
			Invoke ("SpawnShiny", nextShinyDelay);
	}
}
