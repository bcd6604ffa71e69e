/*
 * A collectible that, on player contact, detaches and stops its trail particles, plays a collect
 * effect, reports the grab to whichever manager was set, and destroys its parent object.
 */
using UnityEngine;

public class Shiny : MonoBehaviour 
{	
	public GameObject shinyCollectPFX;
	
	public GameObject pfxToDetach;
	ParticleSystem savedParticleSystem;
	
	public GameObject materialObject;
	public Color color1;
	public Color color2;
	
	LevelManager manager;
	ChallengeLevelManager challengeManager;
	
	bool challengeLevel;
	
	void Start()
	{
		savedParticleSystem = pfxToDetach.particleSystem;
	}
	
	void OnTriggerEnter (Collider hit)
	{
		if(hit.gameObject.tag == "Player")
		{
			// The trail is unparented first so that it outlives the parent's destruction below; it
			// is removed two seconds later.
			pfxToDetach.transform.parent = null;
			savedParticleSystem.Stop();
			Destroy(pfxToDetach, 2);
			
			Instantiate(shinyCollectPFX, transform.position, transform.rotation);
			
			if(challengeLevel == false)
				manager.ShinyWasGrabbed(transform.position);
			else
				challengeManager.ShinyWasGrabbed(transform.position);
			
			Destroy(transform.parent.gameObject);
		}
	}
	
	public void SetLevelManager(LevelManager newManager)
	{
		manager = newManager;
	}
	
	public void SetChallengeLevelManager(ChallengeLevelManager newManager)
	{
		challengeManager = newManager;
		challengeLevel = true;
	}
}
