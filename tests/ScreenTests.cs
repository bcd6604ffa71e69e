/*
 * Tests for dialogue, the intro, the main menu, pausing, scene transitions and typed codes. Most
 * register scenes whose build actions create the objects, load one through Host, then drive input
 * through axes, buttons, keys or typed text while Run advances time, and check heights, counts by
 * tag, prefs and the loaded scene name. Menu builds a main menu with level entries 1 and 19 plus a
 * scene jukebox and keeps it in the menu field, which Intro and the menu tests read after a load.
 */
using UnityEngine;
using Xunit;

public class ScreenTests : Scenes
{
    MainMenuScreen menu;

    /// <summary>
    /// The axis is held one frame and released one frame, so each call is one separate move.
    /// </summary>
    static void Tap(string axis, float value)
    {
        Axis(axis, value);
        Run(0.02f);
        Axis(axis, 0);
        Run(0.02f);
    }

    static void Key(KeyCode key)
    {
        // Unlike Tap, no frame runs after release, so the key is seen as up only on the next Run.
        Host.keys.Add(key);
        Run(0.02f);
        Host.keys.Remove(key);
    }

    static float Y(string tag) => Find(tag).transform.position.y;

    static GameObject JukeboxPrefab()
    {
        GameObject jukebox = Host.Prefab(Obj("Jukebox"));
        // Jukebox prefabs are named New while the scene's own jukebox keeps the name Jukebox, so a
        // test can tell which one survived a load.
        jukebox.AddComponent<SimpleJukebox>();
        jukebox.name = "New";
        return jukebox;
    }

    MainMenuScreen Menu()
    {
        Transitions();
        // The menu starts at x -99; tests know it has been shown when it moves to the origin.
        menu = Add<MainMenuScreen>("Menu", -99, 0);
        menu.gameObject.AddComponent<AudioSource>();
        menu.startingLevel = "Level 1";
        menu.startText = Add<TextMesh>();
        menu.highlightPFX = Obj("Cursor");
        menu.confirmPyrePFX = Fx("Pyre");
        menu.menuCreditsObj = Fx("Credits");
        menu.highlightPositions = new[] { Obj("Untagged", 0, 1).transform, Obj("Untagged", 0, 2).transform, Obj("Untagged", 0, 3).transform };
        menu.levelInfos = new MainMenuScreen.LevelInfo[2];
        for (int i = 0; i < 2; i++)
        {
            var info = menu.levelInfos[i] = Uninitialized<MainMenuScreen.LevelInfo>();
            // Entries get level numbers 1 and 19 and scene names Level 1 and Level 19.
            info.levelNumber = i * 18 + 1;
            info.levelName = "Level " + info.levelNumber;
            info.jukebox = JukeboxPrefab();
        }
        Add<SimpleJukebox>("Jukebox");
        return menu;
    }

    [Fact]
    public void DialogueWrapsTypesOffersChoicesAndFinishes()
    {
        Scene("A", () => Transitions());
        Scene("B");
        Host.Load("A");
        DialogueBox box = DialogueBox();
        ConversationCalls calls = Add<ConversationCalls>();
        calls.nextScene = "B";
        calls.sceneTransition = transition;
        box.finishMessageTarget = calls.gameObject;
        box.finishSendMessage = "ConversationFinished";
        Run(0.02f);
        box.StartNewDialogue(Tree("The quick brown fox jumps over the old dog again.>1", "Pick>2,3,4>A,B,C", "A>5", "B>5", "C>5", "finish"));
        Run(3.5f);
        // The long line is wrapped with a newline before dog, and the arrow shows once typing is
        // done with the box at its shown height.
        Assert.Equal("The quick brown fox jumps over the old \ndog again.", box.dialogueObjects.dialogueText.text);
        Assert.True(box.dialogueObjects.arrowObject.renderer.enabled);
        Assert.Equal(-5, Y("Box"));
        Press("Jump");
        Run(0.6f);
        Assert.Equal("Pick", box.dialogueObjects.dialogueText.text);
        Assert.Equal("C", box.dialogueObjects.choice_Texts[2].text);
        // Each pair is a tap direction and the row then highlighted: down moves to a higher row
        // and wraps from 3 to 1, up moves lower and wraps from 1 to 3.
        foreach (var (way, row) in new[] { (-1, 1), (-1, 2), (-1, 3), (-1, 1), (1, 3), (1, 2), (-1, 3) })
        {
            Tap("Vertical", way);
            Assert.Equal(row, Y("Highlight"));
        }
        Press("Jump");
        Run(0.7f);
        Assert.Equal("C", box.dialogueObjects.dialogueText.text);
        Press("Jump");
        // The box hides on the same press that reaches finish, and the transition to B loads
        // within the next second.
        Assert.Equal(-50, Y("Box"));
        Run(1);
        Assert.Equal("B", Application.loadedLevelName);
    }

    [Fact]
    public void DialogueStartsOnAwakeBlipsAndWaitsAtMarks()
    {
        DialogueBox box = DialogueBox();
        box.startOnAwake = true;
        box.defaultConversation = Tree("a.b|c");
        box.audio.clip = new AudioClip { length = 0.1f };
        // Frames are 0.01 s here, so Run(0.99f) is 99 frames and the box must still be hidden
        // then.
        Host.frameTime = 0.01f;
        Run(0.99f);
        Assert.Equal(-50, Y("Box"));
        Run(0.04f);
        Assert.True(box.audio.isPlaying);
        Assert.InRange(box.audio.pitch, 0.9f, 1.25f);
        // Times add up: a. after 0.11 s, b follows after 0.1 s, then the text waits 1.4 s at the |
        // mark and c appears within 0.15 s; the mark itself is never shown.
        foreach (var (time, text) in new[] { (0.11f, "a."), (0.1f, "a.b"), (1.4f, "a.b"), (0.15f, "a.bc") })
        {
            Run(time);
            Assert.Equal(text, box.dialogueObjects.dialogueText.text);
        }
        // With Jump held from the restart, the full text must already be shown 0.4 s later.
        Host.buttons.Add("Jump");
        box.StartNewDefaultDialogue();
        Run(0.4f);
        Assert.Equal("a.bc", box.dialogueObjects.dialogueText.text);
    }

    IntroManager Intro(float beep, float fade)
    {
        IntroManager intro = Add<IntroManager>();
        intro.gameObject.AddComponent<AudioSource>().clip = new AudioClip { length = 100 };
        intro.delayBeforeMessageBeep = beep;
        intro.delayBeforeTextStarts = 1;
        intro.delayBeforeMusicStarts = 2;
        intro.musicFadeTime = fade;
        intro.mainMenuManager = Menu();
        intro.transitionManager = transition;
        intro.dialogueManager = DialogueBox();
        intro.dialogueManager.defaultConversation = Tree("Hello there");
        return intro;
    }

    [Fact]
    public void IntroBeepsTypesAndFadesInTheMusic()
    {
        IntroManager intro = Intro(0.5f, 0.2f);
        Run(0.48f);
        // Volume is 0 before the 0.5 s beep delay and 1 just after it.
        Assert.Equal(0, intro.audio.volume);
        Run(0.04f);
        Assert.Equal(1, intro.audio.volume);
        Run(0.5f);
        Assert.Equal(-5, Y("Box"));
        Run(1.04f);
        Assert.True(intro.audio.isPlaying);
        // At 2.06 s in total music is playing partway through its 0.2 s fade, and by 2.24 s it is
        // at full volume.
        Assert.InRange(intro.audio.volume, 0.05f, 0.25f);
        Run(0.18f);
        Assert.Equal(1, intro.audio.volume);
        intro.gameObject.SendMessage("FadeIntoMenu", SendMessageOptions.RequireReceiver);
        // After FadeIntoMenu one Out transition exists at 1.22 s while the menu is still away; by
        // 1.26 s it has moved to the origin.
        Run(1.22f);
        Assert.Equal(1, Count("Out"));
        Assert.NotEqual(Vector3.zero, Find("Menu").transform.position);
        Run(0.04f);
        Assert.Equal(Vector3.zero, Find("Menu").transform.position);
    }

    [Fact]
    public void JumpSkipsTheIntroToTheMenuOnceTheTextIsOn()
    {
        IntroManager intro = Intro(3, 10);
        // This Jump comes before the 1 s text delay, so after it the menu is still not shown.
        Press("Jump");
        Run(1);
        Assert.NotEqual(Vector3.zero, Find("Menu").transform.position);
        // Once the text is on, Jump hides the box and shows the menu at once, and the music starts
        // with a 10 s fade, about 0.2 after 2 s.
        Press("Jump");
        Assert.Equal(-50, Y("Box"));
        Assert.Equal(Vector3.zero, Find("Menu").transform.position);
        Assert.True(intro.audio.isPlaying);
        Run(2);
        Assert.InRange(intro.audio.volume, 0.1f, 0.3f);
        Tap("Vertical", -1);
        Assert.Equal(2, Y("Cursor"));
    }

    [Theory]
    [InlineData(0, "Start Game", "Level 1", "Jukebox")]
    [InlineData(1, "Start Game: 1", "Level 1", "New")]
    [InlineData(20, "Select Level: < 0 >", "Level 19", "New")]
    public void MenuStartsTheFurthestLevel(int saved, string text, string scene, string jukebox)
    {
        // Saved level 0 gives the plain start on Level 1 with the scene jukebox, 1 starts Level 1
        // with the entry's New jukebox, and 20 opens level select.
        PlayerPrefs.SetInt("level", saved);
        Scene("Main Menu", () => Menu());
        Scene("Level 1");
        Scene("Level 19");
        Host.Load("Main Menu");
        menu.UnhideMenu();
        Run(0.6f);
        Assert.Equal(text, menu.startText.text);
        if (saved == 20)
            foreach (var (way, shown) in new[] { (1, 1), (-1, 0), (-1, 19) })
            {
                Tap("Horizontal", way);
                Assert.Equal("Select Level: < " + shown + " >", menu.startText.text);
            }
        Press("Jump");
        Run(1);
        Assert.Equal(scene, Application.loadedLevelName);
        // After the load exactly one jukebox remains, and its name shows whether the scene's or
        // the entry's was kept.
        Assert.Equal(1, Count("Jukebox"));
        Assert.Equal(jukebox, Find("Jukebox").name);
    }

    [Fact]
    public void MenuHighlightWrapsRepeatsWhileHeldShowsCreditsAndQuits()
    {
        Scene("Main Menu", () => Menu());
        Host.Load("Main Menu");
        menu.UnhideMenu();
        Axis("Vertical", -1);
        // A hold during the first 0.4 s after UnhideMenu leaves the cursor on row 1.
        Run(0.4f);
        Axis("Vertical", 0);
        Run(0.2f);
        Assert.Equal(1, Y("Cursor"));
        Axis("Vertical", -1);
        // Holding down moves at once to row 2, repeats to 3 between 0.46 s and 0.52 s, and again,
        // wrapping to 1, between 0.64 s and 0.70 s.
        foreach (var (time, row) in new[] { (0.02f, 2), (0.44f, 2), (0.06f, 3), (0.12f, 3), (0.06f, 1) })
        {
            Run(time);
            Assert.Equal(row, Y("Cursor"));
        }
        Axis("Vertical", 0);
        Run(0.02f);
        Tap("Vertical", 1);
        Assert.Equal(3, Y("Cursor"));
        Tap("Vertical", 1);
        // Row 2 shows credits: none exist at 1.38 s after the press and one exists by 1.44 s; the
        // next Jump removes them and brings the menu back.
        Press("Jump");
        Run(1.34f);
        Assert.Equal(0, Count("Credits"));
        Run(0.06f);
        Assert.Equal(1, Count("Credits"));
        Press("Jump");
        Run(1.4f);
        Assert.Equal(0, Count("Credits"));
        Assert.Equal(Vector3.zero, Find("Menu").transform.position);
        Tap("Vertical", -1);
        Press("Jump");
        // Row 3 quits.
        Run(1);
        Assert.True(Host.quit);
    }

    [Theory]
    [InlineData(3, 0)]
    [InlineData(1, 0)]
    [InlineData(0, 1)]
    public void PauseStopsTimeAndItsMenuResumesLeavesOrQuits(int downs, int ups)
    {
        Scene("Level 1", () =>
        {
            Transitions();
            PauseMenu prefab = Host.Prefab(Obj("Pause")).AddComponent<PauseMenu>();
            prefab.gameObject.AddComponent<AudioSource>();
            prefab.highlightPFX = Child<MeshRenderer>(prefab.gameObject).gameObject;
            prefab.highlightPositions = new Transform[3];
            for (int i = 0; i < 3; i++)
                (prefab.highlightPositions[i] = Child<MeshRenderer>(prefab.gameObject).transform).position = Vector3.up * i;
            Add<PauseControls>().pauseMenuObj = prefab.gameObject;
        });
        Scene("Main Menu");
        Host.Load("Level 1");
        Run(1);
        Key(KeyCode.Escape);
        Assert.Equal(0, Time.timeScale);
        // Escape stops time and shows the pause menu at z -8; P then resumes and removes it, and a
        // second P pauses again.
        Assert.Equal(new Vector3(0, 0, -8), Find("Pause").transform.position);
        Key(KeyCode.P);
        Run(0.02f);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0, Count("Pause"));
        Key(KeyCode.P);
        PauseMenu pause = Find("Pause").GetComponent<PauseMenu>();
        for (int i = 0; i < downs + ups; i++) Tap("Vertical", i < downs ? -1 : 1);
        // Option is the net moves mod 3: 3 downs give 0, 1 down gives 1, and 1 up gives (0 + 3 -
        // 1) % 3 = 2.
        int option = (downs + 3 - ups) % 3;
        Assert.Equal(new Vector3(0, option, -8), pause.highlightPFX.transform.position);
        Press("Jump");
        // Choosing any option puts the time scale back to 1 before its effect: 0 resumes, 1 loads
        // Main Menu, 2 quits.
        Assert.Equal(1, Time.timeScale);
        Run(1);
        if (option == 0) Assert.Equal(0, Count("Pause"));
        else if (option == 1) Assert.Equal("Main Menu", Application.loadedLevelName);
        else Assert.True(Host.quit);
    }

    [Fact]
    public void TransitionsAppearBlinkFadeAndLoad()
    {
        Scene("A", () => Transitions());
        Scene("B");
        Host.Load("A");
        // The In transition appears at z -7 as soon as A loads, and ChangeScene spawns Out at
        // once.
        Assert.Equal(new Vector3(0, 0, -7), Find("In").transform.position);
        transition.ChangeScene("B");
        Assert.Equal(1, Count("Out"));
        Run(0.98f);
        // B loads between 0.98 s and 1.02 s after ChangeScene.
        Assert.Equal("A", Application.loadedLevelName);
        Run(0.04f);
        Assert.Equal("B", Application.loadedLevelName);

        SceneTransitionBlink blink = Add<SceneTransitionBlink>();
        SpriteAnimationManager sprite = blink.sprite = Sprite(new("blinkin", 0, 1, 11, false), new("blinkout", 2, 3, 11, false));
        blink.blink = SceneTransitionBlink.Blink.BlinkOut;
        blink.transitionTime = 0.5f;
        SceneTransitionObjectFade[] fades = { Add<MeshRenderer>().gameObject.AddComponent<SceneTransitionObjectFade>(), Add<MeshRenderer>().gameObject.AddComponent<SceneTransitionObjectFade>() };
        fades[1].fade = SceneTransitionObjectFade.Fade.FadeOut;
        foreach (var fade in fades) fade.transitionTime = 1;
        Run(0.02f);
        // Blinking out plays the blinkout frames 2 to 3, and the blink object is destroyed between
        // 0.48 s and 0.52 s of its 0.5 s time.
        Assert.Equal(2, sprite.CurrentFrame());
        Run(0.46f);
        Assert.False(blink == null);
        Run(0.04f);
        Assert.True(blink == null);
        Assert.InRange(fades[0].renderer.material.color.a, 0.45f, 0.5f);
        Run(0.5f);
        // After 1.02 s the default fade has alpha 0 and the FadeOut one alpha 1; both objects are
        // gone between 1.48 s and 1.52 s.
        Assert.Equal(0, fades[0].renderer.material.color.a, 3);
        Assert.Equal(1, fades[1].renderer.material.color.a, 3);
        Run(0.46f);
        Assert.False(fades[1] == null);
        Run(0.04f);
        Assert.True(fades[0] == null && fades[1] == null);
    }

    [Fact]
    public void TypedCodeLoadsItsLevelWithItsJukeboxFirstMatchOnly()
    {
        Scene("Main Menu", () =>
        {
            CodeEntry code = Add<CodeEntry>();
            code.codeEnteredPFX = Fx("Code");
            code.sceneTransitionManager = Transitions();
            code.codes = new CodeEntry.CodeLevelCombo[2];
            foreach (int i in new[] { 0, 1 })
            {
                var combo = code.codes[i] = Uninitialized<CodeEntry.CodeLevelCombo>();
                combo.code = i == 0 ? "eatit" : "tit";
                combo.levelName = "Level " + i;
                combo.jukebox = JukeboxPrefab();
            }
            Add<SimpleJukebox>("Jukebox");
        });
        Scene("Level 0");
        Host.Load("Main Menu");
        Run(0.1f);
        // Typed text builds across frames into xxEaTiT, which holds eatit and tit regardless of
        // case; only one Code effect must appear and the first entry, Level 0, wins.
        Host.typed = "xxEa";
        Run(0.02f);
        Host.typed = "TiT";
        Run(0.02f);
        Assert.Equal(1, Count("Code"));
        // The scene's jukebox is removed at once; the New one appears between 1.48 s and 1.52 s,
        // and one jukebox survives into Level 0.
        Assert.Equal(0, Count("Jukebox"));
        Run(1.46f);
        Assert.Equal(0, Count("Jukebox"));
        Run(0.04f);
        Assert.Equal("New", Find("Jukebox").name);
        Run(1.1f);
        Assert.Equal("Level 0", Application.loadedLevelName);
        Assert.Equal(1, Count("Jukebox"));
    }

    [Fact]
    public void DeleteAllClearsTheSavesAndJumpGoesHome()
    {
        string[] keys = { "level", "ITHASFIRE", "EATIT", "FULLCONTROL" };
        Scene("Home");
        Scene("Other", () => Add<DeleteAllSave>().codeEnteredPFX = Fx("Code"));
        foreach (string key in keys) PlayerPrefs.SetInt(key, 5);
        Host.Load("Other");
        Host.typed = "DeleteAll";
        // Code effect shows at once but the saves stay until 1.48 s; by 1.52 s Home is loaded and
        // all four keys read 0.
        Run(1.48f);
        Assert.Equal(1, Count("Code"));
        Assert.Equal(5, PlayerPrefs.GetInt("EATIT"));
        Run(0.04f);
        Assert.Equal("Home", Application.loadedLevelName);
        foreach (string key in keys) Assert.Equal(0, PlayerPrefs.GetInt(key));
        Host.Load("Other");
        // On reload, one Jump press returns to Home within the press's two frames.
        Press("Jump");
        Assert.Equal("Home", Application.loadedLevelName);
    }
}
