// The rules and branches that the jobs rest on.
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// Checks narrower rules in both scenes: gun fire rate and interrupted reloads, projectile damage,
/// drops after a level ends, spawner timing, status priority, stun chains, AI move choice and
/// scanning, the weighted draw, block layout by level and the ball's special cases. Most tests set
/// one thing directly, such as a list, a position, a velocity or the level number, then step frames
/// and read the result. ReloadedGun prepares a shooter with the monsters moved aside and a loaded
/// gun, and the platformer tests borrow StillEnemy and Layers from PlatformerTests.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// Moves every monster to (-6, 4) out of the line of fire, waits 65 frames so the gun is
    /// loaded, and aims straight down.
    /// </summary>
    static GunSubController ReloadedGun()
    {
        Shooter();
        foreach (MonsterStatus m in All<MonsterStatus>()) m.transform.position = new Vector3(-6f, 4f);
        Run("wait 65", Aim(0, -4));
        return Get<GunSubController>("Player");
    }

    [Fact]
    public void RecoilCapsTheRateAndASemiAutomaticFiresOnceAPressAnAutomaticEmptiesItsQueue()
    {
        GunSubController gun = ReloadedGun();
        // Two presses 3 frames apart fire once, and 20 frames later the second has still not
        // fired, so the primary neither fires faster nor keeps the extra press.
        Run("click 0", "wait 3", "click 0", "wait 3");
        Assert.Equal(5, gun.gunInfo.loadedAmmo);
        Run("wait 20");
        Assert.Equal(5, gun.gunInfo.loadedAmmo);
        // A press after the wait fires again.
        Run("click 0", "wait 3");
        Assert.Equal(4, gun.gunInfo.loadedAmmo);
        // One secondary press fires one shot at once and the rest of its magazine over the next 20
        // frames.
        Run("wait 20", "click 1", "wait 3");
        Assert.Equal(1, gun.secondaryInfo.loadedAmmo);
        Run("wait 20");
        Assert.Equal(0, gun.secondaryInfo.loadedAmmo);
    }

    [Fact]
    public void APrimaryPressDuringAReloadIsDroppedAndASecondaryOneCutsItAndRestartsIt()
    {
        Shooter();
        GunSubController gun = Get<GunSubController>("Player");
        // A primary press 10 frames in, while the opening reload runs, fires nothing.
        Run(Aim(0, -4), "wait 10", "click 0", "wait 30");
        Assert.Equal(0, Count("Bullet"));
        // After a secondary shot the primary is still empty 30 frames on and full only 50 frames
        // after that, so its reload started over; no primary bullet was ever fired.
        Run("click 1", "wait 2");
        Assert.Equal(1, gun.secondaryInfo.loadedAmmo);
        Run("wait 30");
        Assert.Equal(0, gun.gunInfo.loadedAmmo);
        Run("wait 50");
        Assert.Equal(6, gun.gunInfo.loadedAmmo);
        Assert.Equal(0, Count("Bullet"));
    }

    [Fact]
    public void AProjectileHurtsThePlayerItHits()
    {
        Shooter();
        PlayerStatus ps = Get<PlayerStatus>("Player");
        Transform shot = (Transform)Object.Instantiate(Get<GunSubController>("Player").gunInfo.Projectile);
        // Layer 0 lets the shot hit the player; it starts one unit right of the player, moving
        // left at 20.
        shot.gameObject.layer = 0;
        shot.position = new Vector3(1f, 0f);
        shot.GetComponent<Rigidbody2D>().velocity = new Vector2(-20f, 0f);
        Run("wait 4");
        // The hit costs one health and removes the shot.
        Assert.Equal(4, ps.Health);
        Assert.True(shot == null);
    }

    [Fact]
    public void NothingDropsWhenTheLevelHasEndedOrTheGameQuits()
    {
        GameController gc = Shooter();
        // After a lost level a dying monster drops nothing, and after quitting there are still no
        // drops.
        gc.EndLevelWithResult(false);
        All<MonsterStatus>()[0].Die();
        Run("wait 1");
        Assert.Equal(0, Count("Drop"));
        Run("wait 130", "quit");
        Assert.True(gc.IsGameShuttingDown);
        Assert.Equal(0, Count("Drop"));
    }

    [Fact]
    public void TheSpawnerWaitsForItsEnergyAndSpawnsOnceADelay()
    {
        Shooter();
        Spawner sp = All<Spawner>()[0];
        sp.EnergyStartingPool = 0f;
        // Instantiate copies the spawner as it stands, so the first copy has an empty starting
        // pool and the second one of 30; destroying the original leaves only the copies.
        Object.Instantiate(sp.gameObject);
        sp.EnergyStartingPool = 30f;
        Object.Instantiate(sp.gameObject);
        Object.Destroy(sp.gameObject);
        // Monster counts at 70, 130 and 300 frames pin down when each copy may spawn.
        Run("wait 70");
        Assert.Equal(3, All<MonsterStatus>().Length);
        Run("wait 60");
        Assert.Equal(4, All<MonsterStatus>().Length);
        Run("wait 170");
        Assert.Equal(6, All<MonsterStatus>().Length);
    }

    [Fact]
    public void TheFirstStatusInListOrderRulesAndAddingOneAgainRestartsIt()
    {
        Shooter();
        StatusControlRouter router = Get<StatusControlRouter>("Player");
        // Frozen is put first in the list and holds only the gun executor.
        router.StatusControllers.Insert(0, new StatusController { StatusName = "Frozen",
            Executors = new List<AbstractControlExecutor> { Get<DirectGunExecutor>("Player") } });
        // With Confused and then Frozen applied, Frozen rules because it comes first, so held D
        // moves nothing.
        Run("status Confused 2", "status Frozen 0.5", "hold D 20");
        Assert.Equal(0f, Pos("Player").magnitude, 2);
        // Applying Frozen again restarts it instead of adding a second entry.
        Run("status Frozen 0.5", "hold D 20");
        Assert.Equal(0f, Pos("Player").magnitude, 2);
        Assert.Single(router.StatusEffects, s => s.StatusName == "Frozen");
        // Once Frozen lapses, Confused takes over and D drives the player at 2.3 to 2.5.
        Run("hold D 20");
        Assert.InRange(Get<Rigidbody2D>("Player").velocity.magnitude, 2.3f, 2.5f);
    }

    [Fact]
    public void AStunChainResetsAfterAGapAndProneEnds()
    {
        Platformer();
        PlatformerMovementController mc = Get<PlatformerMovementController>("Player");
        Run("wait 50");
        // The first stun is followed by a 50-frame gap, so its chain resets; the next three come
        // 20 and 10 frames apart, and the third of these flies.
        mc.Stun(0.3f, 1);
        Run("wait 50");
        mc.Stun(0.3f, 1);
        Run("wait 20");
        mc.Stun(0.3f, 1);
        Assert.Equal(PlatformerMovementController.MoveState.StunStand, mc.state);
        Run("wait 10");
        mc.Stun(0.3f, 1);
        Assert.Equal(PlatformerMovementController.MoveState.StunFly, mc.state);
        // Flying turns to prone within 30 frames, and prone turns to idle within 40 more.
        Run("wait 30");
        Assert.Equal(PlatformerMovementController.MoveState.Prone, mc.state);
        Run("wait 40");
        Assert.Equal(PlatformerMovementController.MoveState.Idle, mc.state);
    }

    [Fact]
    public void AStunnedActorCannotSwing()
    {
        Platformer();
        // While the player is stunned, a K press does not start a swing.
        Get<PlatformerMovementController>("Player").Stun(0.65f, 1);
        Run("press K", "wait 5");
        Assert.False(Get<MeleeController>("Player").IsSwinging());
    }

    [Fact]
    public void TheAIKeepsAChosenMoveForItsTimeThenPatrols()
    {
        Platformer();
        AIController ai = Get<AIController>("Enemy");
        // A single move with weight 1 is always chosen; it scans 0.3 to 3 units ahead for the
        // player, lasts 0.5 and has no swing.
        ai.Moves = new List<AIMove> { new AIMove { weight = 1f, time = 0.5f, ScanLayers = 1 << Scenes.PlayerLayer,
            ScanStart = new Vector2(0.3f, 0f), ScanEnd = new Vector2(3f, 0f), Swing = "" } };
        Put("Enemy", 0f, -2.9f);
        Put("Player", 1.5f, -2.9f);
        // With the player 1.5 ahead, the move is taken and navigation is switched off.
        Run("wait 2");
        Assert.False(Get<AINavigator>("Enemy").enabled);
        // Moving the player away does not end the move early: navigation stays off for 15 frames
        // and comes back 20 frames later.
        Put("Player", -6f, -2.9f);
        Run("wait 15");
        Assert.False(Get<AINavigator>("Enemy").enabled);
        Run("wait 20");
        Assert.True(Get<AINavigator>("Enemy").enabled);
    }

    [Fact]
    public void AScanFacingLeftMirrorsOnlyItsXSoARaisedScanStillLooksAhead()
    {
        Platformer();
        PlatformerTests.StillEnemy();
        // A left move input, given while the AI is off, turns the enemy to face left.
        Get<PlatformerMovementController>("Enemy").MoveInput = new Vector2(-1f, 0f);
        Run("wait 2");
        Assert.Equal(-1, Get<PlatformerMovementController>("Enemy").Facing);
        // The scan runs 0.3 to 3 ahead at height 1; facing left flips its x but keeps its y, so a
        // player 1.5 to the left and 1 up is found and one 1 down is not.
        AIMove raised = new AIMove { ScanLayers = 1 << Scenes.PlayerLayer, ScanStart = new Vector2(0.3f, 1f), ScanEnd = new Vector2(3f, 1f) };
        Vector3 enemy = Pos("Enemy");
        Put("Player", enemy.x - 1.5f, enemy.y + 1f);
        Assert.True(Get<AIController>("Enemy").ScanHits(raised));
        Put("Player", enemy.x - 1.5f, enemy.y - 1f);
        Assert.False(Get<AIController>("Enemy").ScanHits(raised));
    }

    [Fact]
    public void WeightedBagDrawsByWeight()
    {
        string[] items = { "A", "B", "C" };
        Dictionary<string, float> weight = new Dictionary<string, float> { { "A", 3f }, { "B", 1f }, { "C", 0f } };
        int a = 0;
        // With weights 3, 1 and 0, A should come up about 3000 times in 4000 draws and C never; an
        // empty list draws null.
        for (int i = 0; i < 4000; i++)
        {
            string pick = WeightedBag.RandomElementByWeight(items, s => weight[s]);
            Assert.NotEqual("C", pick);
            if (pick == "A") a++;
        }
        Assert.InRange(a, 2800, 3200);
        Assert.Null(WeightedBag.RandomElementByWeight(new string[0], s => 1f));
    }

    [Fact]
    public void BlockLayersGrowWithTheLevelAndConcreteWaitsForLevelFive()
    {
        GameController gc = Platformer();
        BlockLayer layer = All<BlockLayer>()[0];
        int[] levels = { 4, 8, 13, 19 };
        for (int i = 0; i < levels.Length; i++)
        {
            // Object.Destroy takes effect at the end of the frame, so the wait 1 below also clears
            // the old blocks before counting.
            foreach (BlockController b in All<BlockController>()) Object.Destroy(b.gameObject);
            // A new layer lays out blocks for this level: levels 4, 8, 13 and 19 give 4 to 7
            // layers, with no concrete at level 4 and some by level 19.
            gc.LevelNum = levels[i];
            Object.Instantiate(layer.gameObject);
            Run("wait 1");
            Assert.Equal(4 + i, PlatformerTests.Layers());
            if (i == 0) Assert.Equal(0, Count("Concrete"));
        }
        Assert.True(Count("Concrete") > 0);
    }

    [Fact]
    public void HealthBlocksStopCollidingOnceTheLevelIsWon()
    {
        GameController gc = Platformer();
        // Prefab 1 of the second quad is a health block and prefab 0 a plain one; after a win only
        // the health block stops colliding.
        BlockQuad quad = All<BlockLayer>()[0].Quads[1];
        Transform health = (Transform)Object.Instantiate(quad.BlockPrefabs[1]);
        Transform plain = (Transform)Object.Instantiate(quad.BlockPrefabs[0]);
        Run("wait 2");
        Assert.True(health.GetComponent<Collider2D>().enabled);
        gc.EndLevelWithResult(true);
        Run("wait 2");
        Assert.False(health.GetComponent<Collider2D>().enabled);
        Assert.True(plain.GetComponent<Collider2D>().enabled);
    }

    [Fact]
    public void ABlockWithABoostPushesTheBallThatHitsIt()
    {
        GameController gc = Platformer();
        Transform multi = (Transform)Object.Instantiate(All<BlockLayer>()[0].Quads[0].BlockPrefabs[2]);
        multi.position = new Vector3(2f, -2.8f);
        // Ending the level turns off the ball's minimum speed, as the last test shows, so the
        // rebound comes from the block's boost alone; the ball must come back left faster than 2.
        gc.EndLevelWithResult(false);
        Put("Ball", 1.5f, -3.3f);
        Get<Rigidbody2D>("Ball").velocity = new Vector2(6f, 0f);
        Run("wait 6");
        Assert.True(Get<Rigidbody2D>("Ball").velocity.x < -2f);
    }

    [Fact]
    public void TheBallIgnoresQuickRehitsKeepsItsMinimumSpeedOnlyWhileTheGameRunsAndResetsOutOfBounds()
    {
        GameController gc = Platformer();
        BallStatus ball = Get<BallStatus>("Ball");
        Rigidbody2D r2 = ball.GetComponent<Rigidbody2D>();
        Transform racket = GameObject.Find("Player").transform;
        Run("wait 30");
        // The second hit comes right after the first; resetting the time scale in between shows
        // that the second caused no new freeze.
        ball.TakeDamage(1, racket);
        Time.timeScale = 1f;
        ball.TakeDamage(1, racket);
        Assert.Equal(1f, Time.timeScale);
        Run("wait 30");
        // While the game runs, a slow ball is brought up to about 6 units a second within 3
        // frames; after the level ends the same slow ball slows below 1.
        Put("Ball", 0f, -3.3f);
        r2.velocity = new Vector2(1f, 0f);
        Run("wait 3");
        Assert.InRange(r2.velocity.x, 5.8f, 6.1f);
        gc.EndLevelWithResult(false);
        r2.velocity = new Vector2(1f, 0f);
        Run("wait 3");
        Assert.True(r2.velocity.x < 1f);
        // Past the right edge at x 13, the ball is put back at x 3.
        Put("Ball", 13f, 0f);
        Run("wait 2");
        Assert.Equal(3f, Pos("Ball").x, 1);
    }
}
