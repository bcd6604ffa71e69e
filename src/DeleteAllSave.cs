/*
 * Typing "deleteall" spawns an effect and, 1.5 seconds later, sets the saved level and three other
 * saved values to 0 and loads the first scene.
 */
using UnityEngine;

public class DeleteAllSave : MonoBehaviour
{

    public GameObject codeEnteredPFX;

    private string totalInputString = string.Empty;
    private bool codeFound = false;

    // Update is called once per frame
    void Update()
    {
        if (Input.inputString != string.Empty && !codeFound)
        {
            totalInputString += Input.inputString.ToLower();
            if (totalInputString.Contains("deleteall"))
            {
                codeFound = true;
                Instantiate(codeEnteredPFX, Vector3.zero, Quaternion.identity);
                Invoke("DeleteEverything", 1.5f);
            }

            
        }

        // Same trim as in CodeEntry: past 1000 characters only the last 10 are kept.
        if (totalInputString.Length > 1000)
        { totalInputString = totalInputString.Substring(totalInputString.Length - 10); }

        // Loads the first scene at any time, even during the wait before the reset.
        if (Input.GetButtonDown("Jump"))
        {
            Application.LoadLevel(0);
        }
    }

    void DeleteEverything()
    {
        PlayerPrefs.SetInt("level", 0);
        PlayerPrefs.SetInt("ITHASFIRE", 0);
        PlayerPrefs.SetInt("EATIT", 0);
        PlayerPrefs.SetInt("FULLCONTROL", 0);
        Application.LoadLevel(0);
    }
}
