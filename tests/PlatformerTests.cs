// One test for each platformer job in shared/JOBS.md, through the example's scene and input lines.
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// Drives the platformer scene through input lines and frame steps, then checks movement, melee
/// swings, stuns, the enemy AI, poses, the camera, level changes and the ball-and-block game
/// against positions, states and counts. Each test starts with Platformer(), which starts the scene
/// afresh, and finds objects by name through the Play helpers. The helpers here hold keys while
/// sampling height, step until a hit lands, keep the enemy still and move on a level; RuleTests
/// also uses StillEnemy and Layers. All tests share one engine and Time.timeScale, and test
/// parallelization is off so they run one at a time.
/// </summary>
public class PlatformerTests
{
    // Holds keys for some frames and returns the highest the player got.
    static float Peak(int frames, params KeyCode[] keys)
    {
        // Starts below any height so the first frame's y always replaces it; with zero frames the
        // result stays float.MinValue.
        float top = float.MinValue;
        // Keys are set before the first frame and cleared after the last, so they are down for
        // every sampled frame.
        foreach (KeyCode k in keys) Input.SetKey(k, true);
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame();
            // Sampling after every frame catches the top of the arc, even though the player comes
            // down again before the loop ends.
            top = System.Math.Max(top, Pos("Player").y);
        }
        foreach (KeyCode k in keys) Input.SetKey(k, false);
        return top;
    }

    // Steps frames until a swing lands, for at most a swing's length.
    static void UntilHit(System.Func<bool> landed)
    {
        // Checks landed before each frame, so a hit that has already landed costs no extra frame;
        // the cap of 20 bounds the wait.
        for (int i = 0; i < 20 && !landed(); i++) Engine.Frame();
        // Checks again after the loop, so a hit that never landed fails the test.
        Assert.True(landed());
    }

    /// <summary>
    /// Turns off both the enemy's decisions and its navigation so it stays wherever Put leaves it;
    /// RuleTests calls this too.
    /// </summary>
    internal static void StillEnemy()
    {
        Get<AIController>("Enemy").enabled = false;
        Get<AINavigator>("Enemy").enabled = false;
    }

    // Ends the level won and lets the next one start.
    static void NextLevel(GameController gc)
    {
        // The 130 frames match the gap the win test waits before the next level is running.
        gc.EndLevelWithResult(true);
        Run("wait 130");
    }

    [Fact]
    public void KeysWalkFacingTheWayAndAWalkingJumpRisesHigher()
    {
        Platformer();
        PlatformerMovementController mc = Get<PlatformerMovementController>("Player");
        // After 20 frames of D the player must be right of -1.5, face right and be in Walk.
        Run("hold D 20");
        Assert.True(Pos("Player").x > -1.5f && mc.Facing == 1 && mc.state == PlatformerMovementController.MoveState.Walk);
        Run("hold A 20");
        // Facing left shows both in Facing and in a negative x scale, which mirrors the player.
        Assert.True(Pos("Player").x < -2f && mc.Facing == -1 && GameObject.Find("Player").transform.localScale.x < 0);
        Run("wait 10");
        Assert.Equal(PlatformerMovementController.MoveState.Idle, mc.state);
        // A standing jump must peak at 0.9 to 1.4, and a jump with D held at 1.9 to 2.4, so
        // walking adds height.
        float standing = Peak(90, KeyCode.J);
        // Waits out the first jump, then walks 10 frames so the second jump starts already moving.
        Run("wait 60", "hold D 10");
        float walking = Peak(90, KeyCode.D, KeyCode.J);
        Assert.InRange(standing, 0.9f, 1.4f);
        Assert.InRange(walking, 1.9f, 2.4f);
        Run("wait 40");
        // After landing the player is back on the ground at y -2.9, to two decimals.
        Assert.Equal(-2.9f, Pos("Player").y, 2);
    }

    [Fact]
    public void KSwingsStabWhoseHitBoxIsOnOnlyInTheHittingMotion()
    {
        Platformer();
        StatusBasic dummy = Get<StatusBasic>("Dummy");
        Collider2D hitbox = GameObject.Find("Player").transform.Find("Hand").GetComponent<Collider2D>();
        // Walks toward the dummy and swings; three frames in, the swing is under way but its hit
        // box is still off.
        Run("hold D 12", "press K", "wait 3");
        Assert.True(Get<MeleeController>("Player").IsSwinging() && !hitbox.enabled);
        Assert.Contains(GameObject.Find("Player").GetComponents<AudioSource>(), s => s.isPlaying && s.clip.name == "Swing");
        // By frame 7 of the swing the hit box is on; 20 frames later both the hit box and the
        // swing are over.
        Run("wait 4");
        Assert.True(hitbox.enabled);
        Run("wait 20");
        Assert.False(hitbox.enabled || Get<MeleeController>("Player").IsSwinging());
        // The one hit has cost the dummy health and pushed it right of -0.7 and up off the ground.
        Assert.Equal(2, dummy.Health);
        Assert.True(Pos("Dummy").x > -0.7f && Pos("Dummy").y > -2.8f);
    }

    [Fact]
    public void HitsStunAndAThirdQuickHitFliesThenLaysTheActorProne()
    {
        Platformer();
        StillEnemy();
        // Lets the scene settle before placing the enemy just in front of the player.
        Run("wait 50");
        Put("Enemy", -1.6f, -2.9f);
        ActorStatus enemy = Get<ActorStatus>("Enemy");
        PlatformerMovementController mc = Get<PlatformerMovementController>("Enemy");
        Run("press K");
        // Each hit takes one health; the first leaves the enemy standing stunned with the time
        // scale slowed.
        UntilHit(() => enemy.Health == 4);
        Assert.Equal(PlatformerMovementController.MoveState.StunStand, mc.state);
        Assert.True(Time.timeScale < 1f);
        Run("wait 20", "press K");
        UntilHit(() => enemy.Health == 3);
        // The later hits follow 20 and then 12 frames apart; this third quick hit sends the enemy
        // flying instead of standing.
        Run("wait 12", "press K");
        UntilHit(() => enemy.Health == 2);
        Assert.Equal(PlatformerMovementController.MoveState.StunFly, mc.state);
        Run("wait 60");
        // After flying the enemy lies prone, and damage taken while prone leaves its health at 2.
        Assert.Equal(PlatformerMovementController.MoveState.Prone, mc.state);
        enemy.TakeDamage(1, GameObject.Find("Player").transform);
        Assert.Equal(2, enemy.Health);
    }

    [Fact]
    public void TheEnemyPatrolsAndSwingsAtThePlayerItFinds()
    {
        Platformer();
        // Within 120 frames the enemy has patrolled right past x 7 with navigation still on;
        // within 480 more it has found and hit the player.
        Run("wait 120");
        Assert.True(Pos("Enemy").x > 7f);
        Assert.True(Get<AINavigator>("Enemy").enabled);
        Run("wait 480");
        Assert.True(Get<ActorStatus>("Player").Health < 5);
    }

    [Fact]
    public void PosesFollowTheMovementState()
    {
        Platformer();
        Transform player = GameObject.Find("Player").transform;
        Transform hand = player.Find("Hand");
        // Read before any frame, so the idle hand must have moved away from it after 20 frames.
        Vector3 handAtRest = hand.localPosition;
        Run("wait 20");
        Assert.NotEqual(handAtRest, hand.localPosition);
        Run("hold D 15");
        // Walking switches the feet to the walking pose and tilts the torso; 5 more frames must
        // move a foot, so the walking pose is animated.
        Assert.Equal(PoseController.FootPose.Walking, player.GetComponent<PoseController>().Feet);
        Assert.Equal(-3f, player.Find("Torso").localEulerAngles.z);
        Vector3 foot = player.Find("Foot0").localPosition;
        Run("hold D 5");
        Assert.NotEqual(foot, player.Find("Foot0").localPosition);
        // Jumping sets the foot to a fixed angle.
        Run("hold J 10");
        Assert.Equal(-50f, player.Find("Foot0").localEulerAngles.z);
    }

    [Fact]
    public void TheCameraFollowsThePlayerAndTheBackgroundTrailsIt()
    {
        Platformer();
        Run("hold D 30");
        // The camera's x tracks the player exactly, the background sits at half the camera's x,
        // and the camera's y stays at 0.
        Assert.Equal(Pos("Player").x, Pos("Main Camera").x);
        Assert.Equal(Pos("Main Camera").x * 0.5f, Pos("Background").x, 3);
        Assert.Equal(0f, Pos("Main Camera").y);
    }

    [Fact]
    public void ThePlayerKeepsAcrossLevelLoadsWithItsInitialValues()
    {
        GameController gc = Platformer();
        ActorStatus player = Get<ActorStatus>("Player");
        // Level one starts the player with 5 health and a walking speed of 4.
        Assert.Equal(5, player.Health);
        Assert.Equal(4f, player.WalkingSpeed);
        player.Health = 3;
        NextLevel(gc);
        // The same component instance survives the load and keeps its changed health, and there is
        // still only one input controller.
        Assert.Same(player, Get<ActorStatus>("Player"));
        Assert.Equal(3, player.Health);
        Assert.Single(All<PlatformerInputController>());
        Run("hold D 10");
        // Input still moves the same player on the new level.
        Assert.True(Pos("Player").x > -2.5f);
    }

    [Fact]
    public void ARacketHitFreezesThenLaunchesTheBallForward()
    {
        GameController gc = Platformer();
        // The ball is used on level two, where it starts at (-3.5, 0).
        NextLevel(gc);
        Rigidbody2D ball = Get<Rigidbody2D>("Ball");
        Assert.Equal(new Vector3(-3.5f, 0f), Pos("Ball"));
        // Puts the player just left of and below the ball so the swing reaches it.
        Put("Player", -3.9f, -0.15f);
        Run("wait 2", "press K");
        // A slowed time scale marks the hit's freeze.
        UntilHit(() => Time.timeScale < 1f);
        Assert.True(Time.timeScale < 1f);
        // Four frames later the hit sound plays and the ball leaves at 10.5 to 12.5 units a
        // second, mostly forward, spinning at -600.
        Run("wait 4");
        Assert.Contains(GameObject.Find("Ball").GetComponents<AudioSource>(), s => s.isPlaying && s.clip.name == "Hit");
        Assert.InRange(ball.velocity.magnitude, 10.5f, 12.5f);
        Assert.True(ball.velocity.x > 10f);
        Assert.Equal(-600f, ball.angularVelocity);
        Run("wait 2");
        // The moving ball leaves trail objects behind it.
        Assert.True(Count("BallTrail") > 0);
    }

    [Fact]
    public void BlocksCountBallContactsAndBreak()
    {
        Platformer();
        BlockLayer layer = All<BlockLayer>()[0];
        // Prefab 2 of the first quad is a block that takes more than one hit; it is placed in the
        // ball's path.
        Transform multi = (Transform)Object.Instantiate(layer.Quads[0].BlockPrefabs[2]);
        multi.position = new Vector3(2f, -2.8f);
        BlockController block = multi.GetComponent<BlockController>();
        // The ball starts half a unit left of the block and a little lower, moving right at 6, so
        // it hits within 6 frames.
        Put("Ball", 1.5f, -3.3f);
        Get<Rigidbody2D>("Ball").velocity = new Vector2(6f, 0f);
        Run("wait 6");
        // One contact leaves 2 hits, swaps in the chipped sprite, plays a sound and changes the
        // scale.
        Assert.Equal(2, block.hitsRemaining);
        Assert.Equal("Chipped", multi.GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(multi.GetComponent<AudioSource>().isPlaying);
        Assert.NotEqual(Vector3.one, multi.localScale);
        // Further contacts bring it to 0 and turn its collider off; 20 frames later the object is
        // destroyed, which Unity's == null reports.
        Run("wait 60");
        Assert.Equal(0, block.hitsRemaining);
        Assert.False(multi.GetComponent<Collider2D>().enabled);
        Run("wait 20");
        Assert.True(block == null);
    }

    [Fact]
    public void BlocksAreLaidOutByLevelAndSetTheBallsDrag()
    {
        GameController gc = Platformer();
        // Level one lays out 2 layers and gives the ball a drag of 0.75; level two lays out 3
        // layers with a drag of 0.725.
        Assert.Equal(2, Layers());
        Assert.Equal(0.75f, Get<Rigidbody2D>("Ball").drag);
        NextLevel(gc);
        Assert.Equal(3, Layers());
        Assert.Equal(0.725f, Get<Rigidbody2D>("Ball").drag, 4);
    }

    // How many layers hold blocks: layer n stands n units left of the first.
    public static int Layers()
    {
        // Starting at -1 makes a scene with no blocks count 0 layers.
        int most = -1;
        foreach (BlockController b in All<BlockController>())
            most = System.Math.Max(most, Mathf.RoundToInt(10f - b.transform.position.x));
        // Example: a block at x 8.02 rounds to layer 2, so the count is 3.
        return most + 1;
    }

    [Fact]
    public void AWallPlaysTheSmallOrBigBounce()
    {
        Platformer();
        AudioSource sound = GameObject.Find("Ball").GetComponents<AudioSource>()[0];
        // Near the left wall and moving fast, the ball's first source plays Bounce.
        Put("Ball", -7.2f, 0f);
        Get<Rigidbody2D>("Ball").velocity = new Vector2(-10f, 12f);
        Run("wait 4");
        Assert.Equal("Bounce", sound.clip.name);
        // Moving the ball off the wall for 2 frames lets the next, slow approach count as a fresh
        // contact.
        Put("Ball", -6f, -3.3f);
        Run("wait 2");
        Put("Ball", -7.2f, -3.3f);
        Get<Rigidbody2D>("Ball").velocity = new Vector2(-6f, 0f);
        Run("wait 4");
        // At 6 units a second the same wall plays SmallBounce.
        Assert.Equal("SmallBounce", sound.clip.name);
    }

    [Fact]
    public void AWinCountsTheLevelUpAndTheNextOneRunsUntilQuit()
    {
        GameController gc = Platformer();
        // Walking left from near the left edge wins the level and counts it up to 2.
        Put("Player", -6.3f, -2.9f);
        Run("hold A 10");
        Assert.True(gc.isGameAlreadyWon() && !gc.isGameRunning());
        Assert.Equal(2, gc.LevelNum);
        // After the 130-frame break the next level runs with 3 block layers, and quit shuts the
        // game down.
        Run("hold D 3", "wait 130");
        Assert.True(gc.isGameRunning() && !gc.isGameAlreadyWon());
        Assert.Equal(3, Layers());
        Run("quit");
        Assert.True(gc.IsGameShuttingDown);
    }
}
