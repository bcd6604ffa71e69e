/*
 * Escape or P toggles pause, with a Time.timeScale of 0 serving as the paused flag, and spawns a
 * pause menu 2 units ahead of the main camera along z.
 */
using UnityEngine;

public class PauseControls : MonoBehaviour
{
    public GameObject pauseMenuObj;
    private GameObject currentPauseMenu;

	// Update is called once per frame
	void Update ()
    {
        if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.P))
        {
            if(Time.timeScale != 0)
            {
                Time.timeScale = 0.0f;
                currentPauseMenu = Instantiate(pauseMenuObj, 
                    Camera.main.transform.position + (Vector3.forward * 2.0f), Quaternion.identity) as GameObject;
            }
            else
            {
                Time.timeScale = 1.0f;
                // The menu is destroyed only if one was spawned here; resuming always restores a
                // time scale of 1.
                if(currentPauseMenu != null)
                { Destroy(currentPauseMenu); }
            }
        }
	}
}
