/*
 * A floating number that moves distance units away from where it spawns during the first two
 * thirds of its lifetime, then fades its alpha and destroys itself when the timer ends. SetNumber
 * must run before the fade, because it supplies the renderer that the fade uses.
 */
using UnityEngine;

public class ShinyPopupText : MonoBehaviour 
{
	public float lifetime;
	public float distance;
	public TextMesh textMesh;
	
	float timer;
	Vector3 origin;
	Vector3 target;
	
	Renderer thisRenderer;
	
	void Start () {
		timer = lifetime;
		origin = transform.position;
		
		// Popups that spawn at y 15 or above move downward; lower ones move upward.
		if(origin.y >= 15)
			target = origin + (distance * Vector3.down);
		else
			target = origin + (distance * Vector3.up);
	}
	
	void Update () {
		TickTimer();
		BounceAnimation();
	}
	
	void TickTimer()
	{
		timer -= Time.deltaTime;
		if(timer <= 0)
			Destroy(gameObject);
	}
	
	void BounceAnimation()
	{
		// pop out until 3rd of lifetime
		if(timer > lifetime * 0.33f)
			transform.position = Vector3.MoveTowards(transform.position, target, (distance / (lifetime * 0.33f)) * Time.deltaTime);
		else
			thisRenderer.material.color = Vector4.MoveTowards(
				thisRenderer.material.color, 
				new Vector4(thisRenderer.material.color.r, thisRenderer.material.color.g, thisRenderer.material.color.b, 0),
				Time.deltaTime * lifetime / 2);							
	}
	
	public void SetNumber(int newNumber)
	{
		textMesh.text = newNumber.ToString();
		thisRenderer = textMesh.GetComponent<MeshRenderer>();
	}
}
