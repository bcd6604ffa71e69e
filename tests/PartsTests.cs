/*
 * Tests for small single-purpose components, each built from the Scenes helpers on fresh objects
 * and driven by Run, which advances time in 0.02 s frames. The tests check saved prefs, audio
 * volume, sprite texture offsets, camera rects, material colours and the loaded scene name. The
 * Scenes constructor resets Host, so each test starts with no objects from an earlier test.
 */
using UnityEngine;
using Xunit;

public class PartsTests : Scenes
{
    [Fact]
    public void ProgressIsSavedOnlyWhenFurther()
    {
        // Seeds a saved level of 5; each pass adds a new SaveFurthestLevel, so level 3 must leave
        // 5 stored and level 7 must replace it.
        PlayerPrefs.SetInt("level", 5);
        foreach (var (level, saved) in new[] { (3, 5), (7, 7) })
        {
            Add<SaveFurthestLevel>().level = level;
            Run(0.02f);
            Assert.Equal(saved, PlayerPrefs.GetInt("level"));
        }
    }

    [Fact]
    public void OldestJukeboxLivesThroughLoadsAndMuteToggles()
    {
        // Scene S has no build action, so loading it creates nothing; old is made before the load
        // and must outlive it.
        Scene("S");
        SimpleJukebox old = Add<SimpleJukebox>("Jukebox");
        Run(0.02f);
        Host.Load("S");
        SimpleJukebox young = Add<SimpleJukebox>("Jukebox");
        // Straight after the load both jukeboxes exist; only after the next frame is the newer one
        // gone while the older one stays.
        Assert.False(old == null);
        Run(0.02f);
        Assert.True(young == null);
        Assert.False(old == null);
        // The kept jukebox is removed before the mute check so it plays no part in it.
        Object.Destroy(old.gameObject);
        Run(0.02f);
        Add<MuteControls>();
        AudioListener.volume = 0.5f;
        // Starting from 0.5, the first Mute press must give 0 and the second 0.9, not the 0.5 that
        // was set before.
        foreach (float volume in new[] { 0, 0.9f })
        {
            Press("Mute");
            Assert.Equal(volume, AudioListener.volume);
        }
    }

    [Fact]
    public void SpriteSheetLoopsStopsReversesAndPingPongs()
    {
        // loop and rev span frames 0 to 3, pong 1 to 3 and once 0 to 2; framesX is then raised
        // from the helper's 2 to 12 so the scale check can tell columns apart.
        SpriteAnimationManager sprite = Sprite(new("loop", 0, 3, 11, true), new("rev", 0, 3, 11, true, false, true), new("pong", 1, 3, 11, true, true), new("once", 0, 2, 11, false));
        sprite.framesX = 12;
        Renderer renderer = sprite.renderer;
        Run(0.02f);
        // With 12 columns and 2 rows, one frame covers 1/12 of the texture's width and half its
        // height.
        Assert.Equal(new Vector2(1 / 12f, 0.5f), renderer.material.mainTextureScale);
        // Each string is the frame read after every 0.1 s step: rev counts down and wraps, pong
        // turns back at its ends, and once stays on its last frame.
        foreach (var (name, frames) in new[] { ("loop", "12301"), ("rev", "21032"), ("pong", "23212"), ("once", "122") })
        {
            sprite.Play(name);
            string seen = "";
            foreach (char frame in frames)
            {
                Run(0.1f);
                seen += sprite.CurrentFrame();
            }
            Assert.Equal(frames, seen);
        }
        // once does not loop, so it has stopped on frame 2, whose column starts at 2/12 = 1/6.
        Assert.False(sprite.IsPlaying());
        Assert.Equal(new Vector2(1 / 6f, 0.5f), renderer.material.mainTextureOffset);
        // PlaySpriteAuto naming once must restart that animation, which puts the offset back on
        // frame 0.
        PlaySpriteAuto auto = renderer.gameObject.AddComponent<PlaySpriteAuto>();
        auto.sprite = sprite;
        auto.autoAnimationName = "once";
        Run(0.04f);
        Assert.True(sprite.IsPlaying());
        Assert.Equal(new Vector2(0, 0.5f), renderer.material.mainTextureOffset);
    }

    [Theory]
    [InlineData(1280, 1024, 0, 0.109375f, 1, 0.78125f)]
    [InlineData(1920, 1080, 0.05f, 0, 0.9f, 1)]
    public void CameraIsBoxedToSixteenByTen(int width, int height, float x, float y, float w, float h)
    {
        // For 1280x1024 the aspect 1.25 is below 16:10 (1.6), so height is 1.25 / 1.6 = 0.78125
        // and y centres it at (1 - 0.78125) / 2 = 0.109375; for 1920x1080 width is 1.6 / 1.778 =
        // 0.9 and x = 0.05.
        Screen.width = width;
        Screen.height = height;
        Camera camera = Add<Camera>();
        camera.gameObject.AddComponent<CameraResolutionLock>();
        Run(0.02f);
        Assert.True(Screen.fullScreen);
        // The rect values come out of float division, so they are compared within 1e-4 rather than
        // exactly.
        Assert.Equal(new[] { x, y, w, h }, new[] { camera.rect.x, camera.rect.y, camera.rect.width, camera.rect.height }, (a, b) => System.Math.Abs(a - b) < 1e-4);
    }

    [Fact]
    public void WallsScrollAndSwayTheirColour()
    {
        CreepyWalls walls = Add<MeshRenderer>().gameObject.AddComponent<CreepyWalls>();
        walls.scrollSpeedX = 0.1f;
        walls.scrollSpeedY = 0.2f;
        walls.colorWaver = true;
        walls.endColor = new Color(1, 1, 1);
        walls.colorWaverDuration = 1;
        // Half a second at speeds 0.1 and 0.2 gives offsets 0.05 and 0.1; red halfway through a
        // one-second waver toward white is 0.5.
        Run(0.5f);
        Material material = walls.renderer.material;
        Assert.Equal(0.05f, material.mainTextureOffset.x, 4);
        Assert.Equal(0.1f, material.mainTextureOffset.y, 4);
        Assert.Equal(0.5f, material.color.r, 4);
        // At 1.8 s in total red is 0.2, which is 0.8 below its peak of 1 at one second, so the
        // colour must swing back instead of holding the end colour.
        Run(1.3f);
        Assert.Equal(0.2f, material.color.r, 4);
    }

    [Fact]
    public void EndingShakesTypesWithoutInputAndLoadsTheNextScene()
    {
        EndingSpecialEffects ending = null;
        // The build wires the ending to a dialogue box, a one-line tree that ends in finish, and
        // ConversationCalls that moves to B; ending is captured so the test can reach it after
        // loading A.
        Scene("A", () =>
        {
            ending = Add<EndingSpecialEffects>();
            ConversationCalls calls = ending.gameObject.AddComponent<ConversationCalls>();
            calls.sceneTransition = Transitions();
            calls.nextScene = "B";
            ending.manager = DialogueBox();
            ending.manager.finishMessageTarget = ending.gameObject;
            ending.conversation = Tree("abcdefghij>1", "finish");
            ending.staticFX = Fx("Static");
        });
        Scene("B");
        Host.Load("A");
        Run(0.02f);
        // RequireReceiver makes the call fail if nothing on the object has StartEndingSequence.
        ending.gameObject.SendMessage("StartEndingSequence", SendMessageOptions.RequireReceiver);
        // No button is pressed in this test, so the typing, the box closing and the scene change
        // must all happen on timing alone.
        Run(0.42f);
        Assert.Equal("abcdefghij", ending.manager.dialogueObjects.dialogueText.text);
        Assert.Equal(new Vector3(0, 0, 15), Find("Static").transform.position);
        // The camera must sit more than 1e-4 but at most 2 away from its rest position (0,0,-10),
        // showing the shake.
        Assert.InRange(Vector3.Distance(Camera.main.transform.position, new Vector3(0, 0, -10)), 1e-4f, 2);
        Run(0.2f);
        Assert.Equal(-50, Find("Box").transform.position.y);
        // Counted from the start message, no Out object exists at 4.46 s and one exists at 4.52 s.
        Run(3.84f);
        Assert.Equal(0, Count("Out"));
        Run(0.06f);
        Assert.Equal(1, Count("Out"));
        Run(1.1f);
        Assert.Equal("B", Application.loadedLevelName);
    }

    [Fact]
    public void SmallPartsDoTheirOneThing()
    {
        Scene("S");
        DestroyAfterLifetime brief = Add<DestroyAfterLifetime>();
        brief.lifetime = 0.5f;
        Add<DontDestroyOnLoad>("Kept");
        SpawnObject spawner = Add<SpawnObject>("Untagged", 1, 2);
        spawner.transform.rotation = Quaternion.Euler(0, 0, 90);
        spawner.objectToSpawn = Fx("Spawned");
        PhysicsWakeUp wake = Add<PhysicsWakeUp>();
        wake.rigidbody.Sleep();
        SlowSFXLoop loop = Add<AudioSource>().gameObject.AddComponent<SlowSFXLoop>();
        loop.audio.clip = new AudioClip { length = 0.05f };
        loop.initialDelay = 0.2f;
        loop.repeatTime = 0.3f;
        loop.numberOfRepeats = 2;
        GUIText timer = Add<GUIText>();
        timer.text = "0.0";
        timer.gameObject.AddComponent<Timer>();
        int plays = 0;
        // 60 frames of 0.02 s cover 1.2 s; plays counts each frame where the audio goes from
        // stopped to playing.
        for (int i = 0; i < 60; i++)
        {
            bool was = loop.audio.isPlaying;
            Run(0.02f);
            plays += loop.audio.isPlaying && !was ? 1 : 0;
            // Through the first 9 frames, 0.18 s, the 0.2 s initial delay has not passed and the
            // 0.5 s lifetime has not run out.
            if (i < 9) Assert.True(plays == 0 && brief != null);
        }
        // With two repeats 0.3 s apart, exactly two starts must fall inside the 1.2 s.
        Assert.Equal(2, plays);
        Assert.True(brief == null);
        // The body was put to sleep before the first frame, so ending below -1 shows it was woken
        // and then fell.
        Assert.True(wake.transform.position.y < -1);
        Assert.Equal("", timer.text);
        spawner.SpawnTheObject();
        // The spawned copy must take the spawner's position (1,2,0) and its 90 degree rotation.
        Assert.Equal(new Vector3(1, 2, 0), Find("Spawned").transform.position);
        Assert.Equal(spawner.transform.rotation, Find("Spawned").transform.rotation);
        Host.Load("S");
        // S builds nothing, so after the reload the one Kept object must still be the only one.
        Assert.Equal(1, Count("Kept"));
    }
}
