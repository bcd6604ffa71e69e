// Builds the objects that the tests' scenes hold, as the engine would load them from scene files.
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Host is used only through static members, so its state is shared across tests; the assembly
/// attribute runs tests one at a time so they cannot overlap. xUnit builds a new instance per test,
/// so the constructor runs before each one.
/// </summary>
public abstract class Scenes
{
    /// <summary>
    /// player, transition and level hold the objects made by the last call to Player, Transitions
    /// and Level, so tests can reach them after a scene build.
    /// </summary>
    protected TwoDRoundPhysicsDude player;
    protected SceneTransition transition;
    protected LevelManager level;
    /// <summary>
    /// Counts calls to Level.
    /// </summary>
    protected int builds;

    protected Scenes()
    {
        // Reset comes first, then frameTime is set to 0.02, which Run divides by to get a frame
        // count.
        Host.Reset();
        Host.frameTime = 0.02f;
    }

    protected static GameObject Obj(string tag = "Untagged", float x = 0, float y = 0, float z = 0)
    {
        // Name and tag are both the tag, so Find and Count look objects up by tag, and a renamed
        // object (as JukeboxPrefab makes) can still be told apart by name.
        var o = new GameObject(tag) { tag = tag };
        o.transform.position = new Vector3(x, y, z);
        return o;
    }

    /// <summary>
    /// Every call makes a new object, so two components added this way never share one.
    /// </summary>
    protected static T Add<T>(string tag = "Untagged", float x = 0, float y = 0) where T : Component =>
        Obj(tag, x, y).AddComponent<T>();

    protected static T Child<T>(GameObject parent, string tag = "Untagged") where T : Component
    {
        T c = Add<T>(tag);
        c.transform.parent = parent.transform;
        return c;
    }

    protected static GameObject Fx(string tag) => Host.Prefab(Obj(tag));
    protected static int Count(string tag) => GameObject.FindGameObjectsWithTag(tag).Length;
    protected static GameObject Find(string tag) => GameObject.FindGameObjectWithTag(tag);
    /// <summary>
    /// The frame count is rounded, so with 0.02 s frames Run(0.5f) runs 25 frames and Run(1.3f)
    /// runs 65.
    /// </summary>
    protected static void Run(float seconds) => Host.Run((int)Math.Round(seconds / Host.frameTime));
    protected static void Axis(string axis, float value) => Host.axes[axis] = value;

    /// <summary>
    /// The button is held for the given time, then released for one more frame so the release is
    /// read before any later press.
    /// </summary>
    protected static void Press(string button, float seconds = 0.02f)
    {
        Host.buttons.Add(button);
        Run(seconds);
        Host.buttons.Remove(button);
        Run(0.02f);
    }

    protected static void Box(float x, float y, float width, float height, int layer = 0)
    {
        // Walls are tagged Wall with depth 1, so width and height set the whole footprint.
        BoxCollider box = Add<BoxCollider>("Wall", x, y);
        box.size = new Vector3(width, height, 1);
        box.gameObject.layer = layer;
    }

    protected static T Body<T>(string tag, float x, float y) where T : Component
    {
        T c = Add<T>(tag, x, y);
        // Gravity is off so the body stays where it was placed unless something moves it.
        c.gameObject.AddComponent<Rigidbody>().useGravity = false;
        c.gameObject.AddComponent<MeshRenderer>();
        return c;
    }

    protected SceneTransition Transitions()
    {
        // The main camera rests at (0,0,-10), which the ending test measures its shake against.
        Add<Camera>("MainCamera").transform.position = new Vector3(0, 0, -10);
        transition = Add<SceneTransition>("SceneTransitionManager");
        // In and Out are the tags tests count to see which transition has been spawned.
        transition.transitionInTexture = Fx("In");
        transition.transitionOutTexture = Fx("Out");
        return transition;
    }

    protected TwoDRoundPhysicsDude Player(float x, float y, string tag = "Player")
    {
        player = Add<TwoDRoundPhysicsDude>(tag, x, y);
        player.gameObject.AddComponent<SphereCollider>();
        player.gameObject.AddComponent<MeshRenderer>();
        player.gameObject.AddComponent<TrailRenderer>();
        player.rigidbody.useGravity = false;
        player.moveSpeed = 300;
        player.jumpPower = 1500;
        player.jumpTime = 0.5f;
        player.gravity = -1500;
        player.terminalVelocity = -600;
        player.deathPFX = Fx("Death");
        return player;
    }

    protected static GameObject ShinyPrefab()
    {
        // The prefab is a Mover root with a Rigidbody and ShinyMover, a trigger Shiny child, and a
        // Sparkle particle child under the Shiny.
        GameObject root = Host.Prefab(Obj("Mover"));
        root.AddComponent<Rigidbody>().useGravity = false;
        ShinyMover mover = root.AddComponent<ShinyMover>();
        mover.startForceRange = new Vector2(2, 4);
        mover.shiny = Child<Shiny>(mover.gameObject, "Shiny");
        mover.shiny.gameObject.AddComponent<SphereCollider>().isTrigger = true;
        mover.shiny.pfxToDetach = Child<ParticleSystem>(mover.shiny.gameObject, "Sparkle").gameObject;
        mover.shiny.shinyCollectPFX = Fx("Collect");
        return mover.gameObject;
    }

    protected static GameObject PopupPrefab()
    {
        ShinyPopupText popup = Host.Prefab(Obj("Popup")).AddComponent<ShinyPopupText>();
        popup.lifetime = 1.5f;
        popup.distance = 1;
        popup.textMesh = Child<TextMesh>(popup.gameObject);
        popup.textMesh.gameObject.AddComponent<MeshRenderer>();
        return popup.gameObject;
    }

    protected static string Popup()
    {
        // Returns the text of the last Popup found; with none, the index is -1 and the array
        // access throws.
        GameObject[] popups = GameObject.FindGameObjectsWithTag("Popup");
        return popups[popups.Length - 1].GetComponent<ShinyPopupText>().textMesh.text;
    }

    // Moves the player onto the shiny for one physics step.
    protected void Grab()
    {
        player.transform.position = Find("Shiny").transform.position;
        Run(0.02f);
        // Moving the player to (0,30,0) takes it off the shiny, so the touch lasts that one step
        // only.
        player.transform.position = new Vector3(0, 30, 0);
    }

    protected LevelManager Level()
    {
        // Builds a flat floor 20 wide at the origin, the player at (-4,1), two shiny spots at
        // (-5,3) and (5,3), and a Danger Fireblock at (8,8), and links the level, player and
        // transition both ways.
        builds++;
        Transitions();
        Player(-4, 1);
        Box(0, 0, 20, 1);
        level = Add<LevelManager>();
        level.player = player;
        player.levelManager = level;
        level.sceneTransition = transition;
        level.shinyPositions.Add(Obj("Untagged", -5, 3).transform);
        level.shinyPositions.Add(Obj("Untagged", 5, 3).transform);
        level.shinyObject = ShinyPrefab();
        level.shinyPopupText = PopupPrefab();
        level.victoryFX = Fx("Victory");
        level.enemyDestroyPFX = Fx("Boom");
        level.shinyCount = 2;
        level.nextLevel = "Next";
        Add<Fireblock>("Danger", 8, 8);
        return level;
    }

    /// <summary>
    /// A null build becomes an empty action, so that scene loads with nothing in it.
    /// </summary>
    protected static void Scene(string name, Action build = null) => Host.AddScene(name, build ?? (() => { }));

    /// <summary>
    /// The object is made without running any constructor, so every field keeps its default until
    /// the caller sets it.
    /// </summary>
    protected static T Uninitialized<T>() => (T)RuntimeHelpers.GetUninitializedObject(typeof(T));

    protected static DialogueTree Tree(params string[] lines)
    {
        DialogueTree tree = Add<DialogueTree>();
        for (int i = 0; i < lines.Length; i++)
        {
            // For "Pick>2,3,4>A,B,C": text Pick, goTo [2,3,4], choices [A,B,C], type 1 and count
            // 2; "abc>1" gives type 0, goTo [1] and count 1; "finish" gives type 2 with goTo [0].
            // Only the first line is passed true.
            string[] parts = lines[i].Split('>');
            int type = parts[0] == "finish" ? 2 : parts.Length > 2 ? 1 : 0;
            string[] choices = parts.Length > 2 ? parts[2].Split(',') : null;
            int[] goTo = Array.ConvertAll(parts.Length > 1 ? parts[1].Split(',') : new[] { "0" }, int.Parse);
            tree.Editor_AddAction("a" + i, i == 0, type, parts[0], goTo, choices == null ? 1 : choices.Length - 1, choices,
                new Vector2(0, 0), new Rect(0, 0, 1, 1));
        }
        return tree;
    }

    protected static SpriteAnimationManager Sprite(params SpriteAnimationManager.SpriteAnimation[] animations)
    {
        MeshRenderer renderer = Add<MeshRenderer>("Sprite");
        renderer.material.mainTexture = new Texture { width = 64, height = 64 };
        SpriteAnimationManager sprite = renderer.gameObject.AddComponent<SpriteAnimationManager>();
        // The sheet defaults to 2 by 2 frames on a 64 by 64 texture; tests widen framesX when they
        // need more columns.
        sprite.framesX = 2;
        sprite.framesY = 2;
        sprite.animations = animations;
        return sprite;
    }

    protected static DialogueBox DialogueBox()
    {
        DialogueBox box = Add<DialogueBox>();
        box.gameObject.AddComponent<AudioSource>();
        var o = box.dialogueObjects = new DialogueBox.DialogueBoxObjects();
        // The box rests at y -50 when hidden and y -5 when shown, and choice rows sit at y 1, 2
        // and 3; tests read these heights to tell the box's state and the highlighted row.
        o.hiddenLocation = Obj("Untagged", 0, -50).transform;
        o.activeLocation = Obj("Untagged", 0, -5).transform;
        o.dialogueObject = Obj("Box");
        o.arrowObject = Add<MeshRenderer>().gameObject;
        o.dialogueText = Add<TextMesh>();
        o.testText = Add<TextMesh>();
        o.testText.gameObject.AddComponent<MeshRenderer>();
        o.choice_systemBorder = Obj();
        o.choice_systemBorder_location = Obj().transform;
        o.choice_Backgrounds = new[] { Obj(), Obj(), Obj() };
        o.choice_highlightedBackground = Obj("Highlight");
        o.choice_Texts = new[] { Add<TextMesh>(), Add<TextMesh>(), Add<TextMesh>() };
        o.choice_oneLocation = Obj("Untagged", 0, 1).transform;
        o.choice_twoLocation = Obj("Untagged", 0, 2).transform;
        o.choice_threeLocation = Obj("Untagged", 0, 3).transform;
        return box;
    }
}
