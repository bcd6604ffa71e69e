/*
 * Counts the seconds since the scene started and clears its GUIText. TimerTick formats the time to
 * one decimal place and appends .0 to whole values, e.g. 12 becomes 12.0.
 */
using UnityEngine;

public class Timer : MonoBehaviour 
{	
	private float currentScore;
	private string scoreString;
	private string levelName;
	
	void Start () {
		currentScore = 0f;
		levelName = Application.loadedLevelName;
		
		guiText.text = string.Empty;
	}
	
	void Update()
	{
		currentScore += Time.deltaTime;
	}
	
	void OnGUI()
	{
	}
	
	void TimerTick()
	{
		currentScore += Time.deltaTime;
		if(System.Math.Round(currentScore, 1) % 1 != 0)
			scoreString = System.Math.Round(currentScore, 1).ToString();
		else
			scoreString = System.Math.Round(currentScore, 1).ToString() + ".0";
	}
}
