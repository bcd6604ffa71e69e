/*
 * An enemy that walks back and forth. Each physics step it pushes in its current direction with
 * capped horizontal speed, then raycasts ahead and turns around when something on the swap layer
 * is within reach. Touching the player sends GameOverBro.
 */
using UnityEngine;

public class PaceEnemy : MonoBehaviour 
{	
	public float moveForce;
	public float maxHorizontalVelocity;
	
	float raycastDistance = .765f;
	/// <summary>
	/// A mask value of 1 selects layer 0 only.
	/// </summary>
	LayerMask directionSwapLayerMask = 1;
	
	public enum State {Right, Left};
	/// <summary>
	/// The walk starts as Right, the enum's first value.
	/// </summary>
	State state;
	
	void FixedUpdate()
	{		
		switch(state)
		{
			case State.Right:
				rigidbody.AddForce(Vector3.right * moveForce);
				if(rigidbody.velocity.x > maxHorizontalVelocity)
				{
					rigidbody.velocity = new Vector3(maxHorizontalVelocity, rigidbody.velocity.y, 0);
				}
				break;
			case State.Left:
				rigidbody.AddForce(Vector3.left * moveForce);
				if(rigidbody.velocity.x < -1 * maxHorizontalVelocity)
				{
					rigidbody.velocity = new Vector3(-1 * maxHorizontalVelocity, rigidbody.velocity.y, 0);
				}
				break;
		}
		
		CastRays();
	}

	void CastRays()
	{		
		switch(state)
		{
			case State.Right:
				if(Physics.Raycast(transform.position, Vector3.right, raycastDistance, directionSwapLayerMask))
				{
					// Zeroing horizontal velocity makes the turn immediate instead of waiting for
					// the force to overcome momentum.
					rigidbody.velocity = new Vector3(0, rigidbody.velocity.y, 0);
					state = State.Left;
				}	
				break;
			case State.Left:
				if(Physics.Raycast(transform.position, Vector3.left, raycastDistance, directionSwapLayerMask))
				{
					rigidbody.velocity = new Vector3(0, rigidbody.velocity.y, 0);
					state = State.Right;
				}
				break;
		}
	}
	
	void OnCollisionEnter (Collision hit)
	{
		if(hit.gameObject.tag == "Player")
		{
			hit.gameObject.SendMessage("GameOverBro", SendMessageOptions.DontRequireReceiver);
		}
	}
}
