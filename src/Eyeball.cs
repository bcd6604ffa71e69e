/*
 * A turret that turns toward the player and fires a fireball every fireballCooldown seconds, with
 * a tracer launched fireballTracerTime seconds before each shot. Once the tracer is out, aiming
 * stops, so the fireball follows the tracer's line.
 */
using UnityEngine;

public class Eyeball : MonoBehaviour 
{
	public float turnSpeed;
	public float fireballCooldown;
	public float fireballTracerTime = 1f;
	public bool followPlayer = true;
	
	public GameObject cannonPFX;
	public GameObject fireball;
	public GameObject tracer;
	public float fireballForce;
	public float tracerForce;
	
	public GameObject playerObject;
	GameObject newFireball;
	float timeUntilFireball;
	bool firedTracer;
	
	void Start () 
	{
		timeUntilFireball = fireballCooldown;
	}
	
	void Update () 
	{
		// With cooldown 3 and tracer time 1, the tracer fires about 2 seconds in and the fireball
		// about 1 second later, which resets both.
		if(timeUntilFireball <= 0)
			SpawnFireball();
		else if(timeUntilFireball <= fireballTracerTime && !firedTracer)
			SpawnTracer();
		
		timeUntilFireball -= Time.deltaTime;
		
		if(followPlayer && !firedTracer)
			PointAtPlayer();
	}
	
	void SpawnFireball()
	{
		Instantiate(cannonPFX, transform.position, transform.rotation);
		newFireball = Instantiate(fireball, new Vector3(transform.position.x, transform.position.y, 0), transform.rotation) as GameObject;
		newFireball.rigidbody.AddRelativeForce(Vector3.up * fireballForce);
		
		timeUntilFireball = fireballCooldown;
		firedTracer = false;
	}
	
	void SpawnTracer()
	{
		GameObject newTracer = Instantiate(tracer, new Vector3(transform.position.x, transform.position.y, 0), transform.rotation) as GameObject;
		newTracer.rigidbody.AddRelativeForce(Vector3.up * tracerForce);
		
		firedTracer = true;
	}
	
	void PointAtPlayer()
	{
		float zAngle;
		Vector3 dirVector;
		
		if(playerObject != null)
			dirVector = playerObject.transform.position - transform.position;
		else
			dirVector = Vector3.one;
		
		// This angle points local up at the target: a target straight above gives Atan2(0, -y) =
		// 180, minus 180 = 0 degrees.
		zAngle = Mathf.Atan2(dirVector.x, -1 * dirVector.y);
		zAngle *= Mathf.Rad2Deg;
		zAngle -= 180;
		
		Quaternion targetRotation = Quaternion.Euler(Vector3.forward * zAngle);
				
		// The added 0.1 degree keeps it turning even when turnSpeed is zero.
		transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation, turnSpeed * Time.deltaTime + 0.1f);
	}

}
