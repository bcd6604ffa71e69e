// Plays the game's opening on the engine stand-in, doing the host's part: it builds the two scenes
// that the engine would load from scene files, turns each line of standard input into held input for
// a stretch of frames, and prints what a player would see change. Art is plain placeholder objects.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Registers two scene builders with Host and loads the menu scene at once. It then turns each line
/// of standard input into held buttons, axes, keys or typed text, and runs frames with that input
/// until input ends or the game quits. The builders wire plain objects with the components and
/// references that the game's scripts read: placement, timings, prefabs and cross-links. Report
/// compares each visible text with the last value it printed, so only changes appear. The shared
/// player field lets Report print a position only while the level's player exists.
/// </summary>
static class Program
{
    /// <summary>
    /// Set by LevelOne and cleared by MainMenu. A destroyed player also compares equal to null, so
    /// Report skips it either way.
    /// </summary>
    static TwoDRoundPhysicsDude player;
    /// <summary>
    /// Last value printed for each TextMesh, with an empty string for a text that is blank or out
    /// of view, so that Report prints only changes.
    /// </summary>
    static readonly Dictionary<TextMesh, string> shown = new Dictionary<TextMesh, string>();

    static void Main()
    {
        Host.frameTime = 1 / 60f;
        Host.AddScene("Main Menu", MainMenu);
        Host.AddScene("Level 1", LevelOne);
        // Load builds the menu during the call and wakes its scripts, so the first Report already
        // sees the menu's texts before any frame has run.
        Host.Load("Main Menu");
        Report();
        string line;
        while (!Host.quit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            // A number in the line sets how many frames the input is held: "right 30" holds the
            // right axis for 30 frames. A word that is neither a command nor a number puts the
            // count back to 1, because TryParse leaves 0 on failure. So "30 shiny" runs one frame.
            int frames = 1;
            string typed = string.Empty;
            foreach (string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                switch (word.ToLowerInvariant())
                {
                    case "jump": Host.buttons.Add("Jump"); break;
                    case "mute": Host.buttons.Add("Mute"); break;
                    case "left": Host.axes["Horizontal"] = -1; break;
                    case "right": Host.axes["Horizontal"] = 1; break;
                    case "up": Host.axes["Vertical"] = 1; break;
                    case "down": Host.axes["Vertical"] = -1; break;
                    case "esc": Host.keys.Add(KeyCode.Escape); break;
                    case "p": Host.keys.Add(KeyCode.P); break;
                    default:
                        // Unknown words are joined without spaces, so "shi ny" types "shiny".
                        if (!int.TryParse(word, out frames)) { frames = 1; typed += word; }
                        break;
                }
            // Frame clears Host.typed at the end of the first frame, so typed text is seen in one
            // frame only, while buttons, axes and keys stay held for every frame of the run.
            Host.typed = typed;
            // A count of 0 or less still runs one frame.
            Host.Run(Math.Max(frames, 1));
            // Held input lasts for one line only and never carries into the next.
            Host.buttons.Clear();
            Host.axes.Clear();
            Host.keys.Clear();
            Report();
        }
        if (Host.quit) Console.WriteLine("the game quit");
    }

    // Prints each text that came into view, changed or left it, and where the player is.
    static void Report()
    {
        foreach (TextMesh text in Host.InScene<TextMesh>())
        {
            Vector3 at = text.transform.position;
            // A text counts as seen only within 50 units of the origin on both x and y. The
            // builders park hidden parts at y = -100 and the menu at x = -999, so those print
            // nothing until they are moved in. A blank text counts the same as one out of view.
            string seen = Math.Abs(at.x) < 50 && Math.Abs(at.y) < 50 ? text.text : string.Empty;
            shown.TryGetValue(text, out string before);
            if (seen != (before ?? string.Empty))
                Console.WriteLine(seen == string.Empty ? $"  {text.gameObject.name}: (gone)" : $"  {text.gameObject.name}: \"{seen.Replace("\n", "\\n")}\"");
            shown[text] = seen;
        }
        // Destroyed texts drop out of InScene, so they are only found here among the remembered
        // keys. The keys are copied first because entries are removed while looping.
        foreach (TextMesh text in new List<TextMesh>(shown.Keys))
            if (text == null)
            {
                // The name can still be read, since destroying only flags the object and leaves
                // its component linked to it.
                if (shown[text] != string.Empty) Console.WriteLine($"  {text.gameObject.name}: (gone)");
                shown.Remove(text);
            }
        if (player != null)
            Console.WriteLine($"  player at {player.transform.position}");
    }

    /// <summary>
    /// The position is set before the parent, and the parent setter keeps the world position, so x
    /// and y are world coordinates. For example, "At start" at (-1002, 2) under the menu at (-999,
    /// 0) ends up with local position (-3, 2).
    /// </summary>
    static GameObject Make(string name, float x = 0, float y = 0, Transform parent = null, string tag = "Untagged")
    {
        var o = new GameObject(name) { tag = tag };
        o.transform.position = new Vector3(x, y, 0);
        o.transform.parent = parent;
        return o;
    }

    /// <summary>
    /// The MeshRenderer gives the text a Renderer, whose bounds are measured from the TextMesh on
    /// the same object.
    /// </summary>
    static TextMesh Text(string name, string text, float x, float y, Transform parent = null)
    {
        TextMesh mesh = Make(name, x, y, parent).AddComponent<TextMesh>();
        mesh.gameObject.AddComponent<MeshRenderer>();
        mesh.text = text;
        return mesh;
    }

    // A placeholder effect that is gone after a while.
    static GameObject Effect(string name, float lifetime = 1)
    {
        GameObject effect = Host.Prefab(Make(name));
        effect.AddComponent<DestroyAfterLifetime>().lifetime = lifetime;
        return effect;
    }

    static GameObject Fade(SceneTransitionObjectFade.Fade way)
    {
        GameObject fade = Host.Prefab(Make("Transition"));
        fade.AddComponent<MeshRenderer>();
        SceneTransitionObjectFade f = fade.AddComponent<SceneTransitionObjectFade>();
        f.fade = way;
        f.transitionTime = 0.5f;
        return fade;
    }

    static SceneTransition CameraAndTransition()
    {
        // Tagged MainCamera, which is the tag Camera.main looks for.
        Make("Main Camera", 0, 0, null, "MainCamera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
        SceneTransition transition = Make("Transitions", 0, 0, null, "SceneTransitionManager").AddComponent<SceneTransition>();
        transition.transitionInTexture = Fade(SceneTransitionObjectFade.Fade.FadeIn);
        transition.transitionOutTexture = Fade(SceneTransitionObjectFade.Fade.FadeOut);
        return transition;
    }

    /// <summary>
    /// AudioSource.Play reports playing for this many seconds of real time. Real time advances by
    /// the full frame length whatever the time scale is.
    /// </summary>
    static AudioClip Clip(float length) => new AudioClip { name = "clip", length = length };

    static GameObject Jukebox(bool prefab)
    {
        GameObject jukebox = Make("Jukebox", 0, 0, null, "Jukebox");
        jukebox.AddComponent<AudioSource>().clip = Clip(120);
        jukebox.AddComponent<SimpleJukebox>();
        // As a prefab it is left out of tag lookups, which see only objects in the scene, so the
        // level's jukebox does not clash with the menu's.
        return prefab ? Host.Prefab(jukebox) : jukebox;
    }

    static void MainMenu()
    {
        Console.WriteLine("scene \"Main Menu\" loaded");
        player = null;
        SceneTransition transition = CameraAndTransition();
        Jukebox(false);

        IntroManager intro = Make("Intro").AddComponent<IntroManager>();
        intro.gameObject.AddComponent<AudioSource>().clip = Clip(60);
        intro.messageBeepSFX = Clip(0.2f);
        intro.delayBeforeMessageBeep = 0.5f;
        intro.delayBeforeTextStarts = 1;
        intro.delayBeforeMusicStarts = 1.5f;
        intro.transitionManager = transition;

        DialogueBox box = Make("Dialogue").AddComponent<DialogueBox>();
        box.gameObject.AddComponent<AudioSource>().clip = Clip(0.05f);
        box.finishMessageTarget = intro.gameObject;
        box.finishSendMessage = "FadeIntoMenu";
        var parts = box.dialogueObjects = new DialogueBox.DialogueBoxObjects();
        // Parts placed at y = -100 start out of Report's view. The Shown location and the choice
        // locations mark where they can be moved to.
        parts.hiddenLocation = Make("Hidden", 0, -100).transform;
        parts.activeLocation = Make("Shown", 0, -3).transform;
        parts.dialogueObject = Make("Dialogue box", 0, -100);
        parts.dialogueText = Text("dialogue", string.Empty, 0, -100, parts.dialogueObject.transform);
        parts.testText = Text("measure", string.Empty, 0, -100);
        parts.arrowObject = Make("Arrow", 0, -100, parts.dialogueObject.transform);
        parts.arrowObject.AddComponent<MeshRenderer>();
        parts.choice_systemBorder = Make("Choices", 0, -100);
        parts.choice_systemBorder_location = Make("Choices shown", 0, 2).transform;
        parts.choice_Backgrounds = new GameObject[3];
        parts.choice_Texts = new TextMesh[3];
        for (int i = 0; i < 3; i++)
        {
            parts.choice_Backgrounds[i] = Make("Choice " + (i + 1), 0, -100);
            // Each choice text sits at the world origin, in view, but prints nothing while its
            // text is empty. It moves with its background.
            parts.choice_Texts[i] = Text("choice " + (i + 1), string.Empty, 0, 0, parts.choice_Backgrounds[i].transform);
        }
        parts.choice_highlightedBackground = Make("Choice highlight", 0, -100);
        parts.choice_oneLocation = Make("Choice 1 shown", 0, 1).transform;
        parts.choice_twoLocation = Make("Choice 2 shown", 0, 0).transform;
        parts.choice_threeLocation = Make("Choice 3 shown", 0, -1).transform;

        DialogueTree tree = Make("Conversation").AddComponent<DialogueTree>();
        Vector2 place = new Vector2(0, 0);
        Rect grab = new Rect(0, 0, 100, 20);
        // Nodes are numbered 0 to 2, and the int arrays hold the numbers of the nodes that follow.
        // Node 1 offers two answers, both leading to node 2, and node 2 has no text and points
        // back to node 0.
        tree.Editor_AddAction("hello", true, 0, "Oh! Hello there, little round one.| Shinies are waiting for you.", new[] { 1 }, 0, null, place, grab);
        tree.Editor_AddAction("ready", false, 1, "Are you ready?", new[] { 2, 2 }, 1, new[] { "Yes", "Of course" }, place, grab);
        tree.Editor_AddAction("end", false, 2, string.Empty, new[] { 0 }, 0, null, place, grab);
        box.defaultConversation = tree;
        intro.dialogueManager = box;

        // The menu starts at x = -999, beside Report's window, so none of its texts print until it
        // is moved into view.
        MainMenuScreen menu = Make("Menu", -999, 0).AddComponent<MainMenuScreen>();
        menu.gameObject.AddComponent<AudioSource>();
        menu.startingLevel = "Level 1";
        menu.startText = Text("start", string.Empty, -999, 2, menu.transform);
        Text("credits", "Credits", -999, 0, menu.transform);
        Text("quit", "Quit", -999, -2, menu.transform);
        menu.highlightPositions = new[] { Make("At start", -1002, 2, menu.transform).transform,
            Make("At credits", -1002, 0, menu.transform).transform, Make("At quit", -1002, -2, menu.transform).transform };
        menu.highlightPFX = Make("Menu highlight", -1002, 2, menu.transform);
        menu.confirmPyrePFX = Effect("Pyre");
        menu.menuCreditsObj = Host.Prefab(Make("Credits screen"));
        Text("credits text", "A round dude, some shinies and a lot of fire.", 0, 0, menu.menuCreditsObj.transform);
        // GetUninitializedObject skips the constructor and field initializers, so any field of the
        // level info not set below stays null or zero.
        var levelOne = (MainMenuScreen.LevelInfo)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(MainMenuScreen.LevelInfo));
        levelOne.levelNumber = 1;
        levelOne.levelName = "Level 1";
        levelOne.jukebox = Jukebox(true);
        menu.levelInfos = new[] { levelOne };
        intro.mainMenuManager = menu;

        CodeEntry codes = Make("Codes").AddComponent<CodeEntry>();
        codes.sceneTransitionManager = transition;
        codes.codeEnteredPFX = Effect("Code entered");
        // Built the same way as the level info, so its unset fields also stay null or zero.
        var code = (CodeEntry.CodeLevelCombo)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(CodeEntry.CodeLevelCombo));
        code.code = "shiny";
        code.levelName = "Level 1";
        codes.codes = new[] { code };
    }

    static void Wall(float x, float y, float width, float height, string tag = "Untagged")
    {
        Make("Wall", x, y, null, tag).AddComponent<BoxCollider>().size = new Vector3(width, height, 1);
    }

    static void LevelOne()
    {
        Console.WriteLine("scene \"Level 1\" loaded");
        SceneTransition transition = CameraAndTransition();
        // The floor, two side walls and the ceiling enclose x from -12 to 12 and y from -4.5 to
        // 5.5. For example, the floor at y = -5 is 1 thick, so its top is at -4.5.
        Wall(0, -5, 26, 1);
        Wall(-12.5f, 0, 1, 12);
        Wall(12.5f, 0, 1, 12);
        Wall(0, 6, 26, 1);
        // The fire's unit box at (8, -4) rests on the floor, 8 units to the right of the player's
        // start.
        Make("Fire", 8, -4, null, "Danger").AddComponent<BoxCollider>().gameObject.AddComponent<Fireblock>();

        // At y = -4 the player's sphere, with its default radius of 0.5, just touches the floor's
        // top at -4.5.
        player = Make("Player", 0, -4, null, "Player").AddComponent<TwoDRoundPhysicsDude>();
        player.gameObject.AddComponent<SphereCollider>();
        player.gameObject.AddComponent<MeshRenderer>();
        player.gameObject.AddComponent<TrailRenderer>();
        // No Rigidbody is added in this method, so the one used here must come with the script
        // when AddComponent adds it.
        player.rigidbody.useGravity = false;
        player.moveSpeed = 300;
        player.jumpPower = 1500;
        player.jumpTime = 0.5f;
        player.gravity = -1500;
        player.terminalVelocity = -600;
        player.deathPFX = Effect("Death");

        LevelManager level = Make("Level").AddComponent<LevelManager>();
        player.levelManager = level;
        level.player = player;
        level.sceneTransition = transition;
        level.nextLevel = "Main Menu";
        level.shinyCount = 3;
        level.shinyPositions.Add(Make("Spawn", -8, 0).transform);
        level.shinyPositions.Add(Make("Spawn", 8, 0).transform);
        level.victoryFX = Effect("Victory", 2);
        level.enemyDestroyPFX = Effect("Fire out");

        // Clone remaps references into the copied hierarchy, so each copy's mover, Shine and
        // Sparkle point at that copy's own children and not at the prefab's.
        GameObject shiny = Host.Prefab(Make("Shiny"));
        shiny.AddComponent<Rigidbody>().useGravity = false;
        shiny.AddComponent<SphereCollider>().radius = 0.3f;
        ShinyMover mover = shiny.AddComponent<ShinyMover>();
        mover.startForceRange = new Vector2(2, 4);
        mover.shiny = Make("Shine", 0, 0, shiny.transform).AddComponent<Shiny>();
        mover.shiny.gameObject.AddComponent<SphereCollider>().isTrigger = true;
        mover.shiny.pfxToDetach = Make("Sparkle", 0, 0, mover.shiny.transform);
        mover.shiny.pfxToDetach.AddComponent<ParticleSystem>();
        mover.shiny.shinyCollectPFX = Effect("Collected");
        level.shinyObject = shiny;

        // Because the text is a child of the popup, each copy's textMesh likewise points at its
        // own child text.
        ShinyPopupText popup = Host.Prefab(Make("Popup")).AddComponent<ShinyPopupText>();
        popup.lifetime = 1;
        popup.distance = 1;
        popup.textMesh = Text("shinies left", string.Empty, 0, 0, popup.transform);
        level.shinyPopupText = popup.gameObject;

        PauseMenu pause = Host.Prefab(Make("Pause menu")).AddComponent<PauseMenu>();
        pause.gameObject.AddComponent<AudioSource>();
        string[] options = { "Resume", "Main Menu", "Quit" };
        pause.highlightPositions = new Transform[3];
        // Entries sit at y = 1, 0 and -1, with their highlight points 3 units to the left at x =
        // -3.
        for (int i = 0; i < 3; i++)
        {
            Text("pause " + (i + 1), options[i], 0, 1 - i, pause.transform);
            pause.highlightPositions[i] = Make("At " + options[i], -3, 1 - i, pause.transform).transform;
        }
        pause.highlightPFX = Make("Pause highlight", -3, 1, pause.transform);
        // Only PauseControls is in the scene. It holds the pause menu as a prefab, which takes
        // part only through its copies.
        Make("Pause").AddComponent<PauseControls>().pauseMenuObj = pause.gameObject;

        Make("Progress").AddComponent<SaveFurthestLevel>().level = 1;
    }
}
