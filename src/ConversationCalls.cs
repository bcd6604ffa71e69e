/*
 * Loads nextScene through sceneTransition, either at once through ConversationFinished or 4.5
 * seconds after StartEndingSequence.
 */
using UnityEngine;

public class ConversationCalls : MonoBehaviour 
{
	public string nextScene;
	public SceneTransition sceneTransition;
	
	public void Update()
	{
	
	}
	
	public void ConversationFinished()
	{
		sceneTransition.ChangeScene(nextScene);
	}
	
	public void StartEndingSequence()
	{
		Invoke("ConversationFinished", 4.5f);
	}
}
