/*
 * The Mute button toggles global volume between silent and 0.9, so any earlier non-zero level
 * comes back as 0.9.
 */
using UnityEngine;

public class MuteControls : MonoBehaviour
{
	// Update is called once per frame
	void Update ()
    {
	    if(Input.GetButtonDown("Mute"))
        {
            if(AudioListener.volume != 0.0f)
            { AudioListener.volume = 0.0f; }
            else
            { AudioListener.volume = 0.9f; }
        }
	}
}
