/*
 * Fades the material alpha in a straight line over transitionTime. FadeIn starts opaque and goes
 * to transparent, and FadeOut does the reverse. The object destroys itself after 1.5 times
 * transitionTime.
 */
using UnityEngine;

public class SceneTransitionObjectFade : MonoBehaviour {

	public enum Fade {
		FadeIn,
		FadeOut
	}
	
	public Fade fade;
	
	public float transitionTime;
	
	Color currentColor;
	float distance;

	// Use this for initialization
	void Start () {
		currentColor = renderer.material.color;
		switch(fade) {
		case Fade.FadeIn:
			renderer.material.color = new Color(renderer.material.color.r, renderer.material.color.g, renderer.material.color.b, 1);
			// Only alpha differs between the two colors, so distance is 1 and the rate is
			// 1/transitionTime per second; for example, 0.5 s changes alpha by 2 per second.
			distance = Vector4.Distance(renderer.material.color, new Vector4(currentColor.r, currentColor.g, currentColor.b, 0));
			break;
		case Fade.FadeOut:
			renderer.material.color = new Color(renderer.material.color.r, renderer.material.color.g, renderer.material.color.b, 0);
			distance = Vector4.Distance(renderer.material.color, new Vector4(currentColor.r, currentColor.g, currentColor.b, 1));
			break;
		}
		// The extra half of transitionTime keeps the object on screen at its final alpha before
		// removal.
		Destroy(gameObject, transitionTime*1.5f);
	}
	
	void Update ()	{
		currentColor = renderer.material.color;
		switch(fade) {
		case Fade.FadeIn:
			// MoveTowards stops exactly at the target, so alpha never overshoots 0 or 1.
			renderer.material.color = Vector4.MoveTowards(currentColor, new Vector4(currentColor.r, currentColor.g, currentColor.b, 0), distance/transitionTime*Time.deltaTime);
			break;
		case Fade.FadeOut:
			renderer.material.color = Vector4.MoveTowards(currentColor, new Vector4(currentColor.r, currentColor.g, currentColor.b, 1), distance/transitionTime*Time.deltaTime);
			break;
		}
	}
}
