/*
 * A static hazard that sends GameOverBro to any Player-tagged object that collides with it.
 */
using UnityEngine;

public class Fireblock : MonoBehaviour 
{
	void OnCollisionEnter (Collision hit)
	{
		if(hit.gameObject.tag == "Player")
		{
			hit.gameObject.SendMessage("GameOverBro", SendMessageOptions.DontRequireReceiver);
		}
	}
}
