/*
 * Types a conversation from a DialogueTree into a TextMesh letter by letter, with optional
 * branching choices, and signals a target object when it ends. Update acts on a single state
 * field. Testing pre-wraps the whole current line in one frame using a hidden measuring TextMesh.
 * Active then reveals the wrapped text on a timer, Pause waits for Jump with an arrow shown, and
 * Choice lets the player move a highlight over up to three options. Each finished action follows a
 * goToIndex entry to the next action in the shared list until a Finish action is reached, which
 * hides the box and sends finishSendMessage.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogueBox : DialogueEnum
{
    /// <summary>
    /// Scene references set in the Inspector; the box, choice backgrounds and highlight are shown
    /// and hidden by moving them between these anchor transforms, not by disabling them.
    /// </summary>
    [System.Serializable]
    public class DialogueBoxObjects
    {
        public Transform hiddenLocation, activeLocation;
        public GameObject dialogueObject, arrowObject;
        public TextMesh dialogueText, testText;

        public GameObject choice_systemBorder;
        public Transform choice_systemBorder_location;
        public GameObject[] choice_Backgrounds = null;
        public GameObject choice_highlightedBackground;
        public TextMesh[] choice_Texts = null;
        public Transform choice_oneLocation, choice_twoLocation, choice_threeLocation;
    }

    public enum State
    {
        Hidden, Active, Pause, Choice, Testing
    }

    public DialogueTree defaultConversation;

    /// <summary>
    /// Action list of the running conversation; goToIndex values are indices into it.
    /// </summary>
    private List<Action> currentDialogue;
    private Action currentAction;

    public GameObject finishMessageTarget;
    public string finishSendMessage;
    public bool startOnAwake;

    public AudioClip cursorSFX, confirmSFX;

    private bool speakingSFXOn = false;
    private float basePitch;

    public DialogueBoxObjects dialogueObjects;

    /// <summary>
    /// Starts at Hidden, the enum's first value, so Update does nothing until a conversation
    /// starts.
    /// </summary>
    private State state;

    private string animIdle = "still";
    private string animSpeech = "wavely";
    public SpriteAnimationManager sprite;

    //text control variables
    private int textPosition;
    /// <summary>
    /// Seconds left before the next letter; letters, punctuation and the '|' marker all change it.
    /// </summary>
    private float timeUntilTick;
    /// <summary>
    /// Doubled once in Start, so the default gives 0.044 s per letter.
    /// </summary>
    public float dialogueTickTime = 0.022f;
    public float punctuationPauseLength = 0.075f;
    /// <summary>
    /// Wait applied when a '|' is read; the marker itself is never printed.
    /// </summary>
    public float forcePauseLength = 1.5f;
    /// <summary>
    /// When false, Pause advances on the next frame without a button press.
    /// </summary>
    public bool waitForInput = true;
    /// <summary>
    /// Current action's text with line breaks already inserted; Active reveals this string, not the
    /// raw dialogue.
    /// </summary>
    private string fixedCurrentBlock = string.Empty;

    //line breaking variables
    private float boxWidth = 38f;
    /// <summary>
    /// Number of line breaks inserted so far plus one, used to shift raw-text indices into the
    /// wrapped text.
    /// </summary>
    private int breakNumber = 1;
    /// <summary>
    /// Index in the raw dialogue of the latest space seen, where the next break goes.
    /// </summary>
    private int lastSpacePosition;

    //choice control variables
    private int selected = -1;
    /// <summary>
    /// Last vertical direction acted on; the selection moves once per push and rearms only when the
    /// axis returns to 0.
    /// </summary>
    private int lastInputAxis = 0;
    

	// Use this for initialization
	void Start ()
    {
        // Start runs once, so a value assigned from outside after Start is used as given, not
        // doubled.
        dialogueTickTime *= 2;

        // A clip on the AudioSource turns on the per-letter voice blip; its pitch is kept so menu
        // sounds can restore it after the blip randomises it.
        if(audio.clip != null)
        {
            speakingSFXOn = true;
            basePitch = audio.pitch;
        }

        HideChoices();
        HideDialogue();

        if(startOnAwake && defaultConversation != null)
        { Invoke("StartNewDefaultDialogue", 1.0f); }
	}
	
	// Update is called once per frame
	void Update ()
    {
	    switch(state)
        {
            case(State.Hidden):
                break;

            case(State.Active):
                Active();
                break;

            case(State.Pause):
                Pause();
                break;

            case(State.Choice):
                Choice();
                break;

            case (State.Testing):
                Testing();
                break;
        }
	}

    void Active()
    {
        if (sprite != null)
        { sprite.Play(animSpeech); }

        // Holding Jump takes off five extra frame-times while more than 0.01 s is left, so letters
        // come about six times faster; at 0.016 s per frame the timer falls 0.096 s per frame.
        if (Input.GetButton("Jump") && timeUntilTick > 0.01f)
        { timeUntilTick -= Time.deltaTime * 5; }
        timeUntilTick -= Time.deltaTime;

        if(timeUntilTick <= 0.0f)
        {
            // Reset before ShowNextLetter so that letter can lengthen or replace the wait.
            timeUntilTick = dialogueTickTime;
            ShowNextLetter();
        }
    }

    void Pause()
    {
        if (sprite != null)
        { sprite.Play(animIdle); }

        if (Input.GetButtonDown("Jump") || !waitForInput)
        { UnpauseDialogue(); }
    }

    void Testing()
    {
        // Wraps the entire line within one frame, then FinishedTest switches to Active.
        while(textPosition < currentAction.dialogue.Length)
        { RunThroughTestText(); }
        FinishedTest();
    }

    void Choice()
    {
        if (sprite != null)
        { sprite.Play(animIdle); }

        // Jump confirms only once an option is highlighted, since selected starts at -1.
        if (Input.GetButtonDown("Jump") && selected != -1)
        {
            FinalizeChoice();
        }
        else if (Input.GetAxisRaw("Vertical") == -1.0f && lastInputAxis == 0)
        {
            lastInputAxis = -1;
            // The first Down press from -1 selects the top option; moving past the last option
            // wraps to 0.
            selected++;

            switch(currentAction.numOfChoices)
            {
                case(NumberOfChoices.One):
                    selected = 0;
                    break;

                case(NumberOfChoices.Two):
                    if(selected > 1)
                    { selected = 0; }
                    break;

                    
                case (NumberOfChoices.Three):
                    if (selected > 2)
                    { selected = 0; }
                    break;
            }

            SelectChoice(selected);
        }
        else if (Input.GetAxisRaw("Vertical") == 1.0f && lastInputAxis == 0)
        {
            lastInputAxis = 1;
            // The first Up press goes from -1 to -2, which the wrap turns into the last option;
            // with Two choices that is index 1.
            selected--;

            switch (currentAction.numOfChoices)
            {
                case (NumberOfChoices.One):
                    selected = 0;
                    break;

                case (NumberOfChoices.Two):
                    if (selected < 0)
                    { selected = 1; }
                    break;

                
                case (NumberOfChoices.Three):
                    if (selected < 0)
                    { selected = 2; }
                    break;
            }
            
            SelectChoice(selected);
        }
        else if (Input.GetAxisRaw("Vertical") == 0)
        {
            lastInputAxis = 0;
        }

    }

    /// <summary>
    /// Resets the wrap counters and both texts, then enters Testing so the next Update wraps the
    /// current action's dialogue before any letter shows.
    /// </summary>
    void StartTest()
    {
        breakNumber = 1;
        textPosition = 0;
        dialogueObjects.dialogueText.text = string.Empty;
        dialogueObjects.testText.text = string.Empty;
        fixedCurrentBlock = string.Empty;
        dialogueObjects.testText.renderer.enabled = true;
        state = State.Testing;
    }

    void RunThroughTestText()
    {
        if (textPosition < currentAction.dialogue.Length)
        {
            // Each character, '|' included, is appended to the hidden test text and its rendered
            // width checked against boxWidth.
            char currentLetter = currentAction.dialogue[textPosition];
            if(currentLetter.ToString() == " ")
            { lastSpacePosition = textPosition; }
            dialogueObjects.testText.text = dialogueObjects.testText.text + currentAction.dialogue[textPosition].ToString();
            if (dialogueObjects.testText.renderer.bounds.size.x > boxWidth)
            {
                // Earlier breaks shift the raw index by breakNumber - 1, so adding breakNumber
                // puts the newline just after the last space: for "ab cd" overflowing at 'd' with
                // no prior breaks, the space is at 2 and the newline goes in at 3, giving "ab
                // \ncd".
                dialogueObjects.testText.text = dialogueObjects.testText.text.Insert(lastSpacePosition + breakNumber, "\n");
                breakNumber++;
            }
            textPosition++;
        }
    }

    void FinishedTest()
    {
        fixedCurrentBlock = dialogueObjects.testText.text;
        textPosition = 0;
        dialogueObjects.testText.text = string.Empty;
        dialogueObjects.testText.renderer.enabled = false;
        state = State.Active;
    }

    void ShowNextLetter()
    {
        // Once the whole block is shown, the next tick hands over to PauseDialogue; textPosition
        // still increments, and the state change stops further ticks.
        if(textPosition < fixedCurrentBlock.Length)
        {
            string currentLetter = fixedCurrentBlock[textPosition].ToString();

            if (currentLetter == "|")
            { timeUntilTick = forcePauseLength; }
            else
            {
                dialogueObjects.dialogueText.text = dialogueObjects.dialogueText.text + currentLetter;

                // Sentence-ending marks add to the tick already reset, e.g. 0.044 + 0.075 = 0.119
                // s before the next letter.
                if ("!.?".Contains(currentLetter))
                { timeUntilTick += punctuationPauseLength; }

                if (speakingSFXOn)
                {
                    // A new blip starts only when the previous one has ended, pitched at random
                    // between basePitch - 0.1 and basePitch + 0.25.
                    if (!audio.isPlaying)
                    {
                        audio.pitch = basePitch + Random.Range(-0.1f, 0.25f);
                        audio.Play();
                    }
                }
            }
        }
        else
        {
            PauseDialogue();
        }
        textPosition++;
    }

    void StartDialogue()
    {
        ShowDialogue();
    }
    
    void HideDialogue()
    {
        breakNumber = 1;
        dialogueObjects.arrowObject.renderer.enabled = false;
        dialogueObjects.dialogueText.text = string.Empty;
        textPosition = 0;
        state = State.Hidden;
        dialogueObjects.dialogueObject.transform.position = dialogueObjects.hiddenLocation.position;
    }

    void ShowDialogue()
    {
        StartTest();
        dialogueObjects.dialogueObject.transform.position = dialogueObjects.activeLocation.position;
    }

    void PauseDialogue()
    {
        // Plain and Finish actions wait for input with the arrow shown; choice actions open the
        // option list instead.
        switch (currentAction.type)
        {
            case (ActionType.Finish):
            case (ActionType.DialogueBox):
                state = State.Pause;
                dialogueObjects.arrowObject.renderer.enabled = true;
                break;

                

            case (ActionType.DialogueChoice):
                ShowChoices();
                break;
        }
    }

    /// <summary>
    /// nextActionIndex selects which goToIndex entry to follow; plain boxes use entry 0 and choices
    /// pass the picked option.
    /// </summary>
    void UnpauseDialogue(int nextActionIndex = 0)
    {
        timeUntilTick = 0.2f;
        dialogueObjects.arrowObject.renderer.enabled = false;
        currentAction = currentDialogue[currentAction.goToIndex[nextActionIndex]];
        // A Finish action reached this way ends the conversation at once, so its own text is not
        // typed.
        if (currentAction.type != ActionType.Finish)
        {
            StartTest();
        }
        else
        {
            FinishDialogue();
        }
    }

    void FinishDialogue()
    {
        HideDialogue();
        state = State.Hidden;
        // DontRequireReceiver means a target with no matching method raises no error.
        finishMessageTarget.SendMessage(finishSendMessage, SendMessageOptions.DontRequireReceiver);
    }

    void ShowChoices()
    {
        state = State.Choice;
        selected = -1;
        dialogueObjects.choice_systemBorder.transform.position = dialogueObjects.choice_systemBorder_location.position;

        // Only the first N backgrounds are moved into view; the rest stay at the hidden location
        // where HideChoices left them.
        switch(currentAction.numOfChoices)
        {
            case (NumberOfChoices.One):
                dialogueObjects.choice_Backgrounds[0].transform.position = dialogueObjects.choice_oneLocation.position;
                dialogueObjects.choice_Texts[0].text = currentAction.choices[0];
                break;

            case (NumberOfChoices.Two):
                dialogueObjects.choice_Backgrounds[0].transform.position = dialogueObjects.choice_oneLocation.position;
                dialogueObjects.choice_Backgrounds[1].transform.position = dialogueObjects.choice_twoLocation.position;
                dialogueObjects.choice_Texts[0].text = currentAction.choices[0];
                dialogueObjects.choice_Texts[1].text = currentAction.choices[1];
                break;

            case (NumberOfChoices.Three):
                dialogueObjects.choice_Backgrounds[0].transform.position = dialogueObjects.choice_oneLocation.position;
                dialogueObjects.choice_Backgrounds[1].transform.position = dialogueObjects.choice_twoLocation.position;
                dialogueObjects.choice_Backgrounds[2].transform.position = dialogueObjects.choice_threeLocation.position;
                dialogueObjects.choice_Texts[0].text = currentAction.choices[0];
                dialogueObjects.choice_Texts[1].text = currentAction.choices[1];
                dialogueObjects.choice_Texts[2].text = currentAction.choices[2];
                break;
        }
    }

    void HideChoices()
    {
        selected = -1;

        foreach(GameObject background in dialogueObjects.choice_Backgrounds)
        {
            background.transform.position = dialogueObjects.hiddenLocation.position;
        }
        dialogueObjects.choice_highlightedBackground.transform.position = dialogueObjects.hiddenLocation.position;
        dialogueObjects.choice_systemBorder.transform.position = dialogueObjects.hiddenLocation.position;
    }

    /// <summary>
    /// Places the highlight 0.5 units along z from the chosen background, or hides it for -1; any
    /// other index leaves it where it is.
    /// </summary>
    void SelectChoice(int choiceNum)
    {
        if (cursorSFX != null)
        {
            audio.pitch = basePitch;
            audio.PlayOneShot(cursorSFX);
        }

        switch (choiceNum)
        {
            case (-1):
                dialogueObjects.choice_highlightedBackground.transform.position = dialogueObjects.hiddenLocation.position;
                break;

            case (0):
                dialogueObjects.choice_highlightedBackground.transform.position =
                    dialogueObjects.choice_Backgrounds[0].transform.position + (Vector3.forward * 0.5f);
                break;

            case (1):
                dialogueObjects.choice_highlightedBackground.transform.position =
                    dialogueObjects.choice_Backgrounds[1].transform.position + (Vector3.forward * 0.5f);
                break;

            case (2):
                dialogueObjects.choice_highlightedBackground.transform.position =
                    dialogueObjects.choice_Backgrounds[2].transform.position + (Vector3.forward * 0.5f);
                break;
        }
    }

    void FinalizeChoice()
    {
        if(confirmSFX != null)
        {
            audio.pitch = basePitch;
            audio.PlayOneShot(confirmSFX);
        }

        if (selected == -1)
        { selected = 0; }
        UnpauseDialogue(selected);
        // Set after UnpauseDialogue, replacing its 0.2 s, so the next line starts after half a
        // second.
        timeUntilTick = 0.5f;
        // Runs after the choice is applied and also resets selected to -1 for the next choice.
        HideChoices();

    }

    public void ForceHideDialogue()
    { HideDialogue(); }

    /// <summary>
    /// Every action is scanned and the last one flagged startingBox becomes current; the box is
    /// then shown and its text wrapped.
    /// </summary>
    public void StartNewDialogue(DialogueTree newDialogueTree)
    {
        currentDialogue = newDialogueTree.actions;
        foreach(Action action in currentDialogue)
        {
            if(action.startingBox)
            {
                currentAction = action;
            }
        }
        StartDialogue();
    }

    /// <summary>
    /// Same as StartNewDialogue but uses the Inspector's defaultConversation; reached by the
    /// delayed Invoke in Start or called directly, as IntroManager does.
    /// </summary>
    public void StartNewDefaultDialogue()
    {
        currentDialogue = defaultConversation.actions;
        foreach (Action action in currentDialogue)
        {
            if (action.startingBox)
            {
                currentAction = action;
            }
        }
        StartDialogue();
    }
}
