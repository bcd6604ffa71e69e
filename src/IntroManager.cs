/*
 * Runs the opening: after set delays it plays a message beep, starts the default conversation and
 * starts music that fades in from silence. Once the text has started, Jump skips straight to the
 * main menu. The skipped flag makes any beep or text call still pending do nothing.
 */
using UnityEngine;

public class IntroManager : MonoBehaviour
{
    public AudioClip messageBeepSFX;
    public float delayBeforeMessageBeep;
    public float delayBeforeMusicStarts;
    public float delayBeforeTextStarts;
    public float musicFadeTime = 0.2f;

    public MainMenuScreen mainMenuManager;
    public DialogueBox dialogueManager;
    public SceneTransition transitionManager;

    private bool menuOn = false;
    private bool musicOn = false;
    private bool textOn = false;
    private bool skipped = false;

    private void Awake()
    {
        // The time scale is global and survives scene loads, so a leftover 0 from pausing would
        // stop these Invokes and the music fade.
        Time.timeScale = 1;
        
        Application.targetFrameRate = 90;
    }

    // Use this for initialization
    void Start ()
    {
        audio.volume = 0.0f;
        Invoke("StartText", delayBeforeTextStarts);
        Invoke("PlayBeep", delayBeforeMessageBeep);
        Invoke("StartMusic", delayBeforeMusicStarts);
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (musicOn && audio.volume < 1.0f)
        { FadeInMusic(); }

        if(!menuOn && textOn && Input.GetButton("Jump"))
        {
            menuOn = true;
            SkipToMenu();
        }
	}

    void PlayBeep()
    {
        if (!skipped)
        {
            // The one-shot is scaled by the source volume, so it is raised to 1 first; StartMusic
            // later drops it back to 0 for the fade.
            audio.volume = 1f;
            audio.PlayOneShot(messageBeepSFX);
        }
    }

    void StartMusic()
    {
        // Guarded so the skip and the timed call start the music only once.
        if (!musicOn)
        {
            audio.volume = 0.0f;
            audio.Play();
            musicOn = true;
        }
    }

    void StartText()
    {
        if (!skipped)
        {
            dialogueManager.StartNewDefaultDialogue();
            textOn = true;
        }
    }

    void FadeInMusic()
    {
        // Steps by deltaTime / musicFadeTime, so volume goes from 0 to 1 in musicFadeTime seconds,
        // 0.2 s by default.
        audio.volume = Mathf.MoveTowards(audio.volume, 1.0f, Time.deltaTime / musicFadeTime);
    }

    void CreateMenu()
    {
        mainMenuManager.UnhideMenu();
        menuOn = true;
    }

    void FadeIntoMenu()
    {
        transitionManager.PlayTransitionOut();
        Invoke("CreateMenu", 1.25f);
    }

    void SkipToMenu()
    {
        skipped = true;
        dialogueManager.ForceHideDialogue();
        CreateMenu();
        StartMusic();
    }
}
