/*
 * A homing enemy that, on each physics step, turns toward the player, thrusts along its local up
 * axis and clamps its speed to maxVelocity, so it curves after the player. Without a player it
 * aims along a fixed diagonal.
 */
using UnityEngine;

public class Seekerball : MonoBehaviour 
{
	public float moveForce;
	public float maxVelocity;
	public float turnSpeed;
	
	public GameObject playerObject;
	
	void FixedUpdate () 
	{
		PointAtPlayer();
		
		// The force is relative, so it pushes along the heading PointAtPlayer just set.
		rigidbody.AddRelativeForce(Vector3.up * moveForce);
		
		float vel = Vector3.Magnitude(rigidbody.velocity);
		if(vel > maxVelocity)
			rigidbody.velocity = rigidbody.velocity.normalized * maxVelocity;
	}
	
	void PointAtPlayer()
	{
		float zAngle;
		Vector3 dirVector;
		
		if(playerObject != null)
			dirVector = playerObject.transform.position - transform.position;
		else
			dirVector = Vector3.one;
		
		zAngle = Mathf.Atan2(dirVector.x, -1 * dirVector.y);
		zAngle *= Mathf.Rad2Deg;
		zAngle -= 180;
		
		Quaternion targetRotation = Quaternion.Euler(Vector3.forward * zAngle);
				
		transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation, turnSpeed * Time.deltaTime + 0.1f);
	}
	
	void OnCollisionEnter (Collision hit)
	{
		if(hit.gameObject.tag == "Player")
		{
			hit.gameObject.SendMessage("GameOverBro", SendMessageOptions.DontRequireReceiver);
		}
	}
}
