/*
 * Keeps a music object alive across scene loads and toggles global volume between 0 and 0.9 on the
 * Mute button. On Start it keeps only the tagged jukebox with the highest age and destroys the
 * others.
 */
using UnityEngine;

public class SimpleJukebox : MonoBehaviour {
	
	[HideInInspector]
	public int age;
	
	void Awake () {
		DontDestroyOnLoad(gameObject);
	}
	
	void Update () {
		if (Input.GetButtonDown("Mute")) {
			if (AudioListener.volume != 0) {
				AudioListener.volume = 0;
			} else {
				AudioListener.volume = .9f;
			}
		}
	}

	void Start () {
		SimpleJukebox jukebox;
		GameObject oldestgameObject = gameObject;
		int oldestAge = 0;
		GameObject[] jukeboxes;
		
		jukeboxes = GameObject.FindGameObjectsWithTag("Jukebox");
		
		// Every object tagged "Jukebox" must carry this component, or GetComponent gives null
		// here.
		foreach (GameObject jukeGameObject in jukeboxes) {
			jukebox = jukeGameObject.GetComponent<SimpleJukebox>();
			// Only an age strictly above 0 wins, so when every age is 0 the jukebox running Start
			// keeps itself and destroys the others.
			if (jukebox.age > oldestAge) {
				oldestAge = jukebox.age;
				oldestgameObject = jukeGameObject;
			}
		}
		
		
		if (oldestgameObject == gameObject) {
			foreach (GameObject juke in jukeboxes) {
				if (juke != gameObject) {
					Destroy(juke);
				}
			}
		} else {
			Destroy(gameObject);
		}
		
		
		// A survivor reaches age 1, so it beats any newly spawned age-0 jukebox in that jukebox's
		// own Start.
		age++;
	}

}
