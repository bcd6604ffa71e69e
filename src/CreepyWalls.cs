/*
 * Animates this object's material every frame from its own accumulated time: the main texture
 * offset scrolls at a fixed speed per axis, and the color can swing back and forth between two
 * colors.
 */
using UnityEngine;

public class CreepyWalls : MonoBehaviour
{
	public bool scrollTexture = true;
	
	public float scrollSpeedX = .001f; 
	public float scrollSpeedY;
	
	public bool colorWaver;
	public Color originalColor;
	public Color endColor;
	public float colorWaverDuration;
	
	private float offsetX = 0;
    private float offsetY = 0;
	private float lerp;
	private float personalTime;	
	
	void Start ()
	{
		if(colorWaver)
		{
			renderer.material.color = originalColor;
		}
		
	}
	
	void Update () 
	{
		personalTime += Time.deltaTime;
		
		offsetX = personalTime * scrollSpeedX;
		offsetY = personalTime * scrollSpeedY;
		
		
		if(scrollTexture)
		{
			renderer.material.SetTextureOffset ("_MainTex", new Vector2(offsetX, offsetY));
		}
		
		if(colorWaver)
		{
			
			// PingPong climbs to the duration and back down, so dividing maps it to 0..1; for
			// example, duration 2 at time 3 gives 1 / 2 = 0.5.
			lerp = Mathf.PingPong(personalTime, colorWaverDuration) / colorWaverDuration;
			renderer.material.color = Color.Lerp (originalColor, endColor, lerp);
		}
	}
}
