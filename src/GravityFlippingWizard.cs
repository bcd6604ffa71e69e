/*
 * Counts down a random interval, then plays a warning effect that alternates between up and down.
 * After warningTime it flips gravity on the background and the player together and picks the next
 * interval. The countdown runs only while flippingEnabled is set.
 */
using UnityEngine;

public class GravityFlippingWizard : MonoBehaviour 
{
	public float warningTime;
	public float flipCooldown;
	public float flipRandomAddition;
	
	public GameObject upWarningPFX, downWarningPFX;
	public BackgroundMover background;
	public TwoDRoundPhysicsDude playerObject;
	
	float timeUntilGravityFlip;
	bool down = true;
	
	public bool flippingEnabled = true;
	
	void Start()
	{
		PickFlipTime();
	}
	
	void Update()
	{
		if(flippingEnabled)
		{
			if(timeUntilGravityFlip > 0)
				timeUntilGravityFlip -= Time.deltaTime;
			else
			{
				// The huge value holds the countdown during the warning; PickFlipTime replaces it
				// after the flip.
				timeUntilGravityFlip = 999999; // temp, to stop multiple calls
				
				PlayFlipWarning();
			}
		}
	}
	
	void PlayFlipWarning()
	{
		if(down)
		{
			down = false;
			Instantiate(upWarningPFX, new Vector3(0, -24, -10), Quaternion.identity);
		}
		else
		{
			down = true;
			Instantiate(downWarningPFX, new Vector3(0, 24, -10), Quaternion.identity);
		}
		
		Invoke("SendGravityFlip", warningTime);
	}
	
	void SendGravityFlip()
	{
		background.FlipGravity();
		playerObject.FlipGravity();
		
		PickFlipTime();
	}
	
	void PickFlipTime()
	{
		// E.g. cooldown 5 and addition 3 gives a wait of 5 to 8 seconds.
		timeUntilGravityFlip = flipCooldown + Random.Range(0, flipRandomAddition);
	}
}
