/*
 * Spawns a sparks effect on collision at most once every sparksCD seconds; the cooldown counts
 * down each frame.
 */
using UnityEngine;

public class SparksOnCollision : MonoBehaviour 
{
	public GameObject sparksPFX;
	
	public float sparksCD = .25f;
	float sparksCDremaining;
	
	void Update () 
	{
		if(sparksCDremaining > 0)
			sparksCDremaining -= Time.deltaTime;
	}
	
	void OnCollisionEnter () 
	{
		if(sparksCDremaining <= 0)
		{
			sparksCDremaining = sparksCD;
			Instantiate(sparksPFX, transform.position, Quaternion.identity);	
		}
	}
}
