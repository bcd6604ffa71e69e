/*
 * A projectile that ends the game on player contact, caps its speed each physics step, shifts its
 * colour toward red over the second half of its life, and removes itself with an effect after
 * lifetime seconds.
 */
using UnityEngine;

public class Fireball : MonoBehaviour 
{
	public float lifetime = 15;
	public GameObject fireballDestroyPFX;
	public float maxVelocitySqr;
	
	private float colorDistance;
	private float aliveTime;
	
	void Start()
	{
		Invoke("DestroyFireball", lifetime);
		colorDistance = Vector4.Distance(renderer.material.color, Color.red);
	}
	
	void Update()
	{
		aliveTime += Time.deltaTime;
		
		// The step size covers the starting colour distance in exactly half the lifetime, e.g.
		// lifetime 15 fades over the last 7.5 seconds.
		if(aliveTime > lifetime / 2)
			renderer.material.color = Vector4.MoveTowards(renderer.material.color, Color.red, (colorDistance / (lifetime / 2)) * Time.deltaTime);
	}
	
	void FixedUpdate()
	{
		if(Vector3.SqrMagnitude(rigidbody.velocity) > maxVelocitySqr)
			rigidbody.velocity = Vector3.Normalize(rigidbody.velocity) * Mathf.Sqrt(maxVelocitySqr);
	}
	
	void OnCollisionEnter (Collision hit)
	{
		if(hit.gameObject.tag == "Player")
		{
			hit.gameObject.SendMessage("GameOverBro", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void OnTriggerEnter (Collider hit)
	{
		if(hit.gameObject.tag == "Player")
		{
			hit.gameObject.SendMessage("GameOverBro", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void DestroyFireball()
	{
		Instantiate(fireballDestroyPFX, transform.position, Quaternion.identity);
		Destroy (gameObject);
	}
}
