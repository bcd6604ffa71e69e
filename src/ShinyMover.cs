/*
 * Gives the shiny a random sideways push on start and passes the manager reference to its Shiny
 * component.
 */
using UnityEngine;

public class ShinyMover : MonoBehaviour 
{	
	public Vector2 startForceRange;
	public Shiny shiny;
	
	void Start () {
		rigidbody.AddRelativeForce(Vector3.right * Random.Range(startForceRange.x, startForceRange.y));
	}
	
	void FixedUpdate ()
	{
		// Slow horizontal speed doubles each step, e.g. 0.5 becomes 1.0 and then 2.0.
		Vector3 vel = rigidbody.velocity;
		if(Mathf.Abs(vel.x) < 1.2f)
			rigidbody.velocity = new Vector3(rigidbody.velocity.x * 2f, rigidbody.velocity.y, 0f);
	}
	
	public void SetLevelManager(LevelManager newManager)
	{
		shiny.SetLevelManager(newManager);
	}
	
	public void SetChallengeLevelManager(ChallengeLevelManager newManager)
	{
		shiny.SetChallengeLevelManager(newManager);
	}
}
