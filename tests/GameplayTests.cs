/*
 * Exercises the game scripts through helpers of the Scenes base class: each test builds objects by
 * hand, calls Run for given spans of seconds, then asserts positions, velocities, texts, saved
 * values and how many objects Count finds for a name. State passes through base members such as
 * player, level and builds, and through static Host and PlayerPrefs fields, so each test sets the
 * values it later checks. Scene-based tests register their scenes with Scene before Host.Load, and
 * builds shows how many times a scene's build function has run.
 */
using UnityEngine;
using Xunit;

public class GameplayTests : Scenes
{
    /// <summary>
    /// Holds Jump from the start and releases it once i * 0.02 reaches hold, over 75 steps of 0.02
    /// s (1.5 s in all), and returns the highest y the player reached; hold 1 releases near the
    /// fiftieth step, hold 0.1 near the fifth.
    /// </summary>
    float PeakOfJump(float hold)
    {
        Host.buttons.Add("Jump");
        float peak = 0;
        for (int i = 0; i < 75; i++)
        {
            if (i * 0.02f >= hold) Host.buttons.Remove("Jump");
            Run(0.02f);
            peak = System.Math.Max(peak, player.transform.position.y);
        }
        return peak;
    }

    [Fact]
    public void PlayerWalksJumpsAndFlipsGravity()
    {
        // The player starts at y 1 between boxes at y 0 and y 8; with Horizontal at 1 for 0.5 s it
        // must end between x 2.5 and 3.5.
        Player(0, 1);
        Box(0, 0, 40, 1);
        Box(0, 8, 40, 1);
        Run(0.2f);
        Axis("Horizontal", 1);
        Run(0.5f);
        Axis("Horizontal", 0);
        Assert.InRange(player.transform.position.x, 2.5f, 3.5f);
        // A 1 s hold must peak between 4.3 and 5.2 and land back at y 1 within 0.01, while a 0.1 s
        // tap must peak lower, between 2.5 and 3.5, so jump height depends on how long Jump is
        // held.
        Assert.InRange(PeakOfJump(1), 4.3f, 5.2f);
        Assert.InRange(player.transform.position.y, 0.99f, 1.01f);
        Assert.InRange(PeakOfJump(0.1f), 2.5f, 3.5f);

        // After FlipGravity the physics gravity must point up, and 1 s later the player must rest
        // near y 7 under the upper box; a 0.2 s Jump press must then carry it below y 6, so jumps
        // follow the flipped gravity.
        player.FlipGravity();
        Assert.True(Physics.gravity.y > 0);
        Run(1);
        Assert.InRange(player.transform.position.y, 6.99f, 7.01f);
        Press("Jump", 0.2f);
        Assert.True(player.transform.position.y < 6);
    }

    [Fact]
    public void LevelSpawnsShiniesCountsDownAndWins()
    {
        // Next is a second scene that must load only after the level is won and GameOverBro is
        // called.
        Scene("Level", () => Level());
        Scene("Next");
        Host.Load("Level");
        // No Shiny exists at 0.98 s and a Mover stands within 0.2 of (5, 3, 0) at 1.02 s, so the
        // first shiny appears near the 1 s mark.
        Run(0.98f);
        Assert.Equal(0, Count("Shiny"));
        Run(0.04f);
        Assert.True(Vector3.Distance(Find("Mover").transform.position, new Vector3(5, 3, 0)) < 0.2f);
        // Each Grab must show a popup counting down the shinies left, 1 and then 0, with the next
        // shiny only after a further second.
        Grab();
        Assert.Equal("1", Popup());
        Assert.Equal(0, Count("Shiny"));
        Run(1);
        Assert.Equal(1, Count("Shiny"));
        Grab();
        Assert.Equal("0", Popup());
        // After the last shiny the Danger objects must be gone and exactly one Boom and one
        // Victory object must exist.
        Run(1);
        Assert.Equal(0, Count("Danger"));
        Assert.Equal(1, Count("Boom"));
        Assert.Equal(1, Count("Victory"));
        // The level stays loaded through 2.4 s after GameOverBro and Next is loaded by 2.6 s, with
        // Level built only once, so a won level moves on instead of restarting.
        player.GameOverBro();
        Run(2.4f);
        Assert.Equal("Level", Application.loadedLevelName);
        Run(0.2f);
        Assert.Equal("Next", Application.loadedLevelName);
        Assert.Equal(1, builds);
    }

    [Fact]
    public void DeathSpawnsItsEffectOnceAndRestartsTheLevel()
    {
        // firstShinyDelay 100 keeps shinies out of this test; GameOverBro is called twice to check
        // that the second call spawns no second Death object.
        Scene("Level", () => Level().firstShinyDelay = 100);
        Host.Load("Level");
        Run(0.1f);
        player.GameOverBro();
        player.GameOverBro();
        Run(0.02f);
        Assert.Equal(1, Count("Death"));
        // Death must strip the player's renderer, trail and sphere collider.
        Assert.Null(player.renderer);
        Assert.Null(player.GetComponent<TrailRenderer>());
        Assert.Null(player.GetComponent<SphereCollider>());
        // The level is rebuilt between about 2.4 s and 2.6 s after death, as builds goes from 1 to
        // 2.
        Run(2.4f);
        Assert.Equal(1, builds);
        Run(0.2f);
        Assert.Equal(2, builds);
    }

    /// <summary>
    /// Builds the challenge scene by hand, counting each build in builds, placing the player at
    /// (-4, 1) and wiring the manager to the player, transition, one shiny position, prefabs,
    /// effects and text meshes; the returned manager lets the test read those texts.
    /// </summary>
    ChallengeLevelManager Challenge()
    {
        builds++;
        Transitions();
        Player(-4, 1);
        ChallengeLevelManager level = Add<ChallengeLevelManager>();
        level.levelName = "Challenge";
        level.player = player;
        player.challengeLevelManager = level;
        level.sceneTransition = transition;
        level.shinyPositions.Add(Obj().transform);
        level.shinyObject = ShinyPrefab();
        level.shinyPopupText = PopupPrefab();
        level.newRecordPFX = Fx("Record");
        level.finalScoreboard = Obj("Board");
        level.finalScoreText = Add<TextMesh>();
        level.topScoreText = Add<TextMesh>();
        level.levelNameText = Add<TextMesh>();
        level.newRecordText = Add<TextMesh>();
        return level;
    }

    /// <summary>
    /// A saved best of 1 is beaten by three grabs, so 3 becomes the record with NEW RECORD!! and
    /// one Record effect; a saved 5 is kept, with empty text and no effect.
    /// </summary>
    [Theory]
    [InlineData(1, 3, "NEW RECORD!!")]
    [InlineData(5, 5, "")]
    public void ChallengeCountsUpAndKeepsTheRecord(int saved, int record, string news)
    {
        ChallengeLevelManager level = null;
        Scene("Challenge", () => level = Challenge());
        // Set before Host.Load, so the saved best is already in place when the challenge scene is
        // built.
        PlayerPrefs.SetInt("Challenge", saved);
        Host.Load("Challenge");
        // Each shiny is awaited for 1.02 s and grabbed, and the popup counts up 1, 2, 3 rather
        // than down as in the normal level.
        for (int i = 1; i <= 3; i++)
        {
            Run(1.02f);
            Grab();
            Assert.Equal(i.ToString(), Popup());
        }
        // The record is already saved right after the third grab, before the game ends.
        Assert.Equal(record, PlayerPrefs.GetInt("Challenge"));
        Assert.Equal(news == "" ? 0 : 1, Count("Record"));
        player.GameOverBro();
        Assert.Equal(news, level.newRecordText.text);
        // The board is still away from the origin 1.08 s after death and at the origin by 1.12 s,
        // when the final and high scores are shown.
        Run(1.08f);
        Assert.NotEqual(Vector3.zero, Find("Board").transform.position);
        Run(0.04f);
        Assert.Equal(Vector3.zero, Find("Board").transform.position);
        Assert.Equal("Final Score: 3", level.finalScoreText.text);
        Assert.Equal("High Score: " + record, level.topScoreText.text);
        // A further 3.6 s restarts the challenge, making builds 2.
        Run(3.6f);
        Assert.Equal(2, builds);
    }

    [Fact]
    public void ShinyIsLaunchedAndGrabbed()
    {
        Scene("Level", () => Level());
        Host.Load("Level");
        // A shiny is spawned at y 3 turned 150 degrees about z; after one 0.02 s Run its y
        // velocity must lie between 0.019 and 0.04 and its x velocity between -0.2 and 0, so it
        // starts moving up and to the left.
        var mover = ((GameObject)Object.Instantiate(ShinyPrefab(), Vector3.up * 3, Quaternion.Euler(0, 0, 150))).GetComponent<ShinyMover>();
        mover.SetLevelManager(level);
        Run(0.02f);
        Vector3 v = mover.rigidbody.velocity;
        Assert.InRange(v.y, 2 * 0.02f * 0.5f - 0.001f, 4 * 0.02f * 0.5f);
        Assert.InRange(v.x, -0.2f, 0);
        // After another 0.2 s the x velocity must lie between -2.4 and -1.2, so the shiny keeps
        // gaining speed to the left.
        Run(0.2f);
        Assert.InRange(mover.rigidbody.velocity.x, -2.4f, -1.2f);
        // The sparkle is read before Grab destroys the mover; it must then be detached, stopped,
        // and kept until between 1.9 s and 2.1 s after the grab.
        GameObject sparkle = mover.shiny.pfxToDetach;
        Grab();
        // The check expects a destroyed object to compare equal to null, since the mover reference
        // itself is never cleared.
        Assert.True(mover == null);
        Assert.Null(sparkle.transform.parent);
        Assert.True(sparkle.GetComponent<ParticleSystem>().isStopped);
        Assert.Equal(1, Count("Collect"));
        Assert.Equal("1", Popup());
        Run(1.9f);
        Assert.False(sparkle == null);
        Run(0.2f);
        Assert.True(sparkle == null);
    }

    [Fact]
    public void PopupRisesOrSinksThenFadesAndGoes()
    {
        // Both popups come from one prefab; the one at y 0 must rise to 1 within 0.6 s and the one
        // at y 15 must sink to 14, and SetNumber must set the shown text.
        GameObject prefab = PopupPrefab();
        var low = (GameObject)Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
        var high = (GameObject)Object.Instantiate(prefab, Vector3.up * 15, Quaternion.identity);
        low.SendMessage("SetNumber", 7, SendMessageOptions.RequireReceiver);
        high.SendMessage("SetNumber", 2, SendMessageOptions.RequireReceiver);
        Assert.Equal("7", low.GetComponent<ShinyPopupText>().textMesh.text);
        Run(0.6f);
        Assert.Equal(1, low.transform.position.y, 3);
        Assert.Equal(14, high.transform.position.y, 3);
        Material material = low.GetComponent<ShinyPopupText>().textMesh.GetComponent<MeshRenderer>().material;
        // Alpha stays at 1 until 1 s, falls below 1 by 1.2 s, and the popup is destroyed between
        // 1.48 s and 1.52 s.
        Run(0.4f);
        Assert.Equal(1, material.color.a);
        Run(0.2f);
        Assert.True(material.color.a < 1);
        Run(0.28f);
        Assert.False(low == null);
        Run(0.04f);
        Assert.True(low == null);
    }

    [Theory]
    [InlineData("Fireblock")]
    [InlineData("Fireball")]
    [InlineData("FireballTrigger")]
    [InlineData("PaceEnemy")]
    [InlineData("Seekerball")]
    public void HazardsKillOnlyThePlayer(string hazard)
    {
        // Each pass builds a player tagged Player at x 0 or Untagged at x 10, with its own death
        // effect named after its tag, and puts the hazard 0.5 above it, so only the Player-tagged
        // one may die.
        level = Add<LevelManager>();
        level.firstShinyDelay = 100;
        foreach (string tag in new[] { "Player", "Untagged" })
        {
            float x = tag == "Player" ? 0 : 10;
            Player(x, 3, tag).levelManager = level;
            player.deathPFX = Fx(tag + "Death");
            Component c = hazard switch
            {
                "Fireblock" => Add<Fireblock>("Untagged", x, 3.5f),
                "PaceEnemy" => Body<PaceEnemy>("Untagged", x, 3.5f),
                "Seekerball" => Body<Seekerball>("Untagged", x, 3.5f),
                _ => Body<Fireball>("Untagged", x, 3.5f),
            };
            // Fireblock and PaceEnemy get box colliders and the rest get sphere colliders; only
            // FireballTrigger makes the sphere a trigger, so Fireball is tested on both the
            // trigger and the collision path.
            if (c is Fireblock || c is PaceEnemy) c.gameObject.AddComponent<BoxCollider>();
            else c.gameObject.AddComponent<SphereCollider>().isTrigger = hazard == "FireballTrigger";
        }
        Run(0.1f);
        Assert.Equal(1, Count("PlayerDeath"));
        Assert.Equal(0, Count("UntaggedDeath"));
    }

    [Fact]
    public void FireballReddensKeepsItsSpeedAndBurnsOut()
    {
        Fireball ball = Body<Fireball>("Ball", 0, 0);
        ball.lifetime = 2;
        // The starting velocity (30, 40, 0) has length 50; maxVelocitySqr 25 means a top speed of
        // 5, which the ball must be held to after one 0.02 s step.
        ball.maxVelocitySqr = 25;
        ball.fireballDestroyPFX = Fx("Burnt");
        ball.rigidbody.velocity = new Vector3(30, 40, 0);
        Material material = ball.renderer.material;
        Run(0.02f);
        Assert.Equal(5, Vector3.Magnitude(ball.rigidbody.velocity), 3);
        Run(0.98f);
        // Green stays 1 for the first second, is near 0.5 at 1.5 s and near 0 when the ball burns
        // out between 1.98 s and 2.02 s, matching lifetime 2; burning out spawns one Burnt object
        // and removes the ball.
        Assert.Equal(1, material.color.g);
        Run(0.5f);
        Assert.InRange(material.color.g, 0.45f, 0.55f);
        Run(0.48f);
        Assert.Equal(0, Count("Burnt"));
        Run(0.04f);
        Assert.Equal(1, Count("Burnt"));
        Assert.Equal(0, Count("Ball"));
        Assert.Equal(0, material.color.g, 2);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(8)]
    public void PacingEnemyTurnsAtWallsOfLayerZero(int layer)
    {
        // With moveForce 50 the enemy must reach its cap of exactly 2 in x within 0.5 s while
        // heading for a box at x 3; a wall on layer 0 must turn it back below x 1.5 within another
        // second, while on layer 8 it keeps going past x 2.
        PaceEnemy enemy = Body<PaceEnemy>("Untagged", 0, 0);
        enemy.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
        enemy.moveForce = 50;
        enemy.maxHorizontalVelocity = 2;
        Box(3, 0, 1, 1, layer);
        Run(0.5f);
        Assert.Equal(2, enemy.rigidbody.velocity.x);
        Run(1);
        if (layer == 0)
            Assert.True(enemy.rigidbody.velocity.x < 0 && enemy.transform.position.x < 1.5f);
        else
            Assert.True(enemy.rigidbody.velocity.x >= 0 && enemy.transform.position.x > 2);
    }

    /// <summary>
    /// Chord length between the rotated up axis and the unit target, times 57.3 (about degrees per
    /// radian); for small angles the chord nearly equals the angle in radians, so 9 degrees reads
    /// about 9, while 90 degrees reads only about 81.
    /// </summary>
    static float Angle(Transform t, Vector3 to) => Vector3.Distance(t.rotation * Vector3.up, to.normalized) * 57.3f;

    [Fact]
    public void SeekerTurnsTowardThePlayerAndIsHeldToItsSpeed()
    {
        Seekerball seeker = Body<Seekerball>("Untagged", 0, 0);
        // Turned -90 about z, the seeker's up axis points along +x, a right angle away from the
        // player straight above; at 90 degrees per second, 0.1 s turns it about 9 degrees, which
        // the test expects between 8.5 and 10.5.
        seeker.transform.rotation = Quaternion.Euler(0, 0, -90);
        seeker.moveForce = 10;
        seeker.maxVelocity = 3;
        seeker.turnSpeed = 90;
        seeker.playerObject = Obj("Untagged", 0, 100);
        Run(0.1f);
        Assert.InRange(Angle(seeker.transform, Vector3.right), 8.5f, 10.5f);
        // By 1.6 s in all it must face the player within a degree and move at exactly its
        // maxVelocity of 3.
        Run(1.5f);
        Assert.True(Angle(seeker.transform, seeker.playerObject.transform.position - seeker.transform.position) < 1);
        Assert.Equal(3, Vector3.Magnitude(seeker.rigidbody.velocity), 3);
    }

    [Fact]
    public void EyeballAimsTracesAndFires()
    {
        Eyeball eye = Add<Eyeball>("Untagged", 0, 0);
        // The eye sits at z 5, yet its shot must appear at z 0; with the player at (10, 0), its
        // aim is checked against +x.
        eye.transform.position = new Vector3(0, 0, 5);
        eye.turnSpeed = 90;
        eye.fireballCooldown = 2;
        eye.fireballForce = 100;
        eye.cannonPFX = Fx("Cannon");
        eye.fireball = Body<Rigidbody>("Fireball", 0, 0).gameObject;
        eye.tracer = Body<Rigidbody>("Tracer", 0, 0).gameObject;
        Host.Prefab(eye.fireball);
        Host.Prefab(eye.tracer);
        eye.playerObject = Obj("Untagged", 10, 0);
        // No tracer exists at 0.98 s and one does by 1.04 s; moving the player straight up after
        // that must leave the aim unchanged, with no fireball at 1.94 s and one by 2.04 s flying
        // right with x velocity 2 from force 100.
        Run(0.98f);
        Assert.Equal(0, Count("Tracer"));
        Assert.True(Angle(eye.transform, Vector3.right) < 1);
        Run(0.06f);
        Assert.Equal(1, Count("Tracer"));
        eye.playerObject.transform.position = new Vector3(0, 10, 0);
        Run(0.9f);
        Assert.Equal(0, Count("Fireball"));
        Assert.True(Angle(eye.transform, Vector3.right) < 1);
        Run(0.1f);
        Assert.Equal(1, Count("Cannon"));
        Rigidbody shot = Find("Fireball").rigidbody;
        Assert.Equal(0, shot.transform.position.z);
        Assert.Equal(2, shot.velocity.x, 3);
    }

    [Fact]
    public void WizardWarnsThenFlipsPlayerAndBackground()
    {
        Player(0, 1);
        Box(0, 0, 40, 1);
        GravityFlippingWizard wizard = Add<GravityFlippingWizard>();
        wizard.warningTime = 0.5f;
        wizard.flipCooldown = 1;
        wizard.upWarningPFX = Fx("Up");
        wizard.downWarningPFX = Fx("Down");
        wizard.playerObject = player;
        wizard.background = Add<BackgroundMover>("Back");
        wizard.background.acceleration = 10;
        wizard.background.topSpeed = 2;
        // Measures the background's y speed over one 0.1 s Run, so each call also moves time on by
        // 0.1 s.
        float Speed() { float y = Find("Back").transform.position.y; Run(0.1f); return (Find("Back").transform.position.y - y) / 0.1f; }
        Run(1.1f);
        // With warning 0.5 and cooldown 1, the Up warning exists at (0, -24, -10) by 1.1 s while
        // gravity still points down, and the background moves down at its top speed of 2; physics
        // and player gravity must both have flipped by 1.6 s.
        Assert.Equal(new Vector3(0, -24, -10), Find("Up").transform.position);
        Assert.Equal(-2, Speed(), 3);
        Assert.True(Physics.gravity.y < 0);
        Run(0.4f);
        Assert.True(Physics.gravity.y > 0 && player.gravity > 0);
        Assert.Equal(0, Count("Down"));
        Run(1);
        // The Down warning at (0, 24, -10) exists by 2.6 s with the background moving up at 2, and
        // gravity points down again by 3.2 s.
        Assert.Equal(new Vector3(0, 24, -10), Find("Down").transform.position);
        Assert.Equal(2, Speed(), 3);
        Run(0.5f);
        Assert.True(Physics.gravity.y < 0);
        // With flipping disabled, 3 s pass without a second Up warning.
        wizard.flippingEnabled = false;
        Run(3);
        Assert.Equal(1, Count("Up"));
    }

    [Fact]
    public void SparksAtMostOncePerCooldown()
    {
        Box(0, 0, 4, 1);
        SparksOnCollision sparks = Body<SparksOnCollision>("Untagged", 0, 3);
        sparks.gameObject.AddComponent<SphereCollider>();
        sparks.sparksPFX = Fx("Sparks");
        // After waits of 0.02, 0.1 and 0.3 s the ball is placed on the box at y 0.9 for one 0.02 s
        // step and lifted back to y 3; only two of the three touches may make Sparks, so touches
        // close together are held back by the cooldown.
        foreach (float wait in new[] { 0.02f, 0.1f, 0.3f })
        {
            Run(wait);
            sparks.transform.position = Vector3.up * 0.9f;
            Run(0.02f);
            sparks.transform.position = Vector3.up * 3;
        }
        Assert.Equal(2, Count("Sparks"));
    }
}
