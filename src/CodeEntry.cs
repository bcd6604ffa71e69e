/*
 * Collects typed characters until the buffer contains one of the configured codes. A match spawns
 * an effect and destroys the jukebox found at Start. After 1.5 seconds it spawns that code's
 * jukebox and asks the scene transition to load the level. No input is read after a match.
 */
using UnityEngine;

public class CodeEntry : MonoBehaviour
{
    [System.Serializable]
    public class CodeLevelCombo
    {
        public string code;
        public string levelName;
        public GameObject jukebox;

        private CodeLevelCombo(string code, string levelName, GameObject jukebox)
        {
            this.code = code;
            this.levelName = levelName;
            this.jukebox = jukebox;
        }
    }

    public CodeLevelCombo[] codes;
    public SceneTransition sceneTransitionManager;
    public GameObject codeEnteredPFX;

    private string totalInputString = string.Empty;
    private bool codeFound = false;

    private GameObject jukeboxToDestroy;
    private string levelToLoad;
    private GameObject jukeboxToLoad;

	// Use this for initialization
	void Start ()
    {
        // Looked up by tag once; if none exists, nothing is destroyed later.
        jukeboxToDestroy = GameObject.FindGameObjectWithTag("Jukebox");
	}
	
	// Update is called once per frame
	void Update ()
    {
        if(Input.inputString != string.Empty && !codeFound)
        {
            // Input is lowercased, so codes must be stored in lower case to match.
            totalInputString += Input.inputString.ToLower();
            foreach(CodeLevelCombo combo in codes)
            {
                if(totalInputString.Contains(combo.code))
                {
                    codeFound = true;
                    levelToLoad = combo.levelName;
                    jukeboxToLoad = combo.jukebox;
                    Instantiate(codeEnteredPFX, Vector3.zero, Quaternion.identity);
                    if(jukeboxToDestroy != null)
                    { Destroy(jukeboxToDestroy); }
                    Invoke("LoadSceneDelay", 1.5f);
                    break;
                }
            }

            // Past 1000 characters only the last 10 are kept, so the tail of a half-typed code
            // survives the trim.
            if (totalInputString.Length > 1000)
            { totalInputString = totalInputString.Substring(totalInputString.Length - 10); }
        }
	}

    void LoadSceneDelay()
    {
        if (jukeboxToLoad != null)
        { Instantiate(jukeboxToLoad, Vector3.zero, Quaternion.identity); }
        sceneTransitionManager.ChangeScene(levelToLoad);
    }
}
