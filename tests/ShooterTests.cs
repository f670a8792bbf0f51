// One test for each shooter job in shared/JOBS.md, through the example's scene and input lines.
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// Drives the shooter scene through input lines and checks walking, firing and reloading, hits and
/// kills, monster wandering, statuses, contact damage, spawning, classic input, the stun tint and
/// level boxes. Each test starts the scene with Shooter() and finds objects by name. StillMonsterAt
/// stops the first monster's own behaviour and places it, so a shot or contact is certain. Near
/// lets vector asserts allow a small distance.
/// </summary>
public class ShooterTests
{
    static MonsterStatus StillMonsterAt(float x, float y)
    {
        MonsterStatus m = All<MonsterStatus>()[0];
        // Turning off AutoExecuter stops the monster acting on its own, so it stays where it is
        // put.
        m.GetComponent<AutoExecuter>().enabled = false;
        m.transform.position = new Vector3(x, y);
        return m;
    }

    [Fact]
    public void KeysWalkThePlayerFromWhereItStandsAndItStopsOnRelease()
    {
        Shooter();
        // 30 frames of D move the player about 2 units; after W and 30 idle frames x is unchanged
        // and y is about 2, so the player stops on release.
        Run("hold D 30");
        Assert.InRange(Pos("Player").x, 1.8f, 2.1f);
        Run("hold W 30", "wait 30");
        Vector3 p = Pos("Player");
        Assert.InRange(p.x, 1.8f, 2.1f);
        Assert.InRange(p.y, 1.8f, 2.1f);
    }

    [Fact]
    public void ClicksFireTowardsTheAimFromTheFirePointAndAnEmptyMagReloads()
    {
        Shooter();
        GunSubController gun = Get<GunSubController>("Player");
        // After the opening 65 frames, a shot aimed straight down leaves at 20 units a second,
        // lasts 0.5, shows one muzzle flash and turns the gun to 180.
        Run("wait 65", Aim(0, -4), "click 0", "wait 1");
        Rigidbody2D shot = All<ProjectileCollision>()[0].GetComponent<Rigidbody2D>();
        Assert.InRange(shot.velocity.y, -20.1f, -19.9f);
        Assert.Equal(0.5f, shot.GetComponent<DestroyTimer>().Countdown, 3);
        Assert.Equal(1, Count("MuzzleFlash"));
        Assert.Equal(180f, Mathf.Abs(gun.gun.eulerAngles.z));
        Run("wait 10");
        // The shot pushes the player up, away from the aim, and uses one round.
        Assert.InRange(Pos("Player").y, 0.15f, 0.3f);
        Assert.Equal(5, gun.gunInfo.loadedAmmo);
        // Five more shots 12 frames apart empty the magazine; the reload bar shows and shrinks,
        // and all 6 rounds are back 60 frames later.
        for (int i = 0; i < 5; i++) Run("click 0", "wait 12");
        Run("wait 10");
        float bar = gun.ReloadBar.localScale.x;
        Assert.True(gun.ReloadBar.GetComponent<Renderer>().enabled);
        Run("wait 20");
        Assert.True(gun.ReloadBar.localScale.x < bar);
        Run("wait 40");
        Assert.Equal(6, gun.gunInfo.loadedAmmo);
        // The secondary then fires one shot at once.
        Run("click 1", "wait 2");
        Assert.Equal(1, gun.secondaryInfo.loadedAmmo);
    }

    [Fact]
    public void AHitHurtsAndKnocksTheMonsterBurstsShakesAndRemovesTheShot()
    {
        Shooter();
        MonsterStatus m = StillMonsterAt(2f, 0f);
        // A shot at a still monster 2 units right costs it one health, removes the bullet, makes
        // one explosion and shakes the camera off its rest point.
        Run("wait 65", Aim(2, 0), "click 0", "wait 4");
        Assert.Equal(2, m.Health);
        Assert.Equal(0, Count("Bullet"));
        Assert.Equal(1, Count("Explosion"));
        Assert.NotEqual(new Vector3(0f, 0f, -10f), Pos("Main Camera"));
        // 10 frames later there are juice and shards, the monster has been knocked right, and the
        // camera is back at (0, 0, -10).
        Run("wait 10");
        Assert.True(Count("Juice") > 0 && Count("Shard") > 0);
        Assert.True(m.transform.position.x > 2.1f);
        Assert.Equal(new Vector3(0f, 0f, -10f), Pos("Main Camera"), new Near(0.001f));
    }

    [Fact]
    public void AMonsterAtZeroHealthIsRemovedAndDropsItsItems()
    {
        Shooter();
        MonsterStatus m = StillMonsterAt(2f, 0f);
        // With 1 health, one hit removes the monster and leaves 2 drops.
        m.Health = 1;
        Run("wait 65", Aim(2, 0), "click 0", "wait 6");
        Assert.True(m == null);
        Assert.Equal(2, Count("Drop"));
    }

    [Fact]
    public void MonstersWanderAtSixtyPercentSpeedFacingTheirWay()
    {
        Shooter();
        MonsterStatus m = All<MonsterStatus>()[0];
        Vector3 start = m.transform.position;
        Run("wait 40");
        Vector2 v = m.GetComponent<Rigidbody2D>().velocity;
        // After 40 frames it moves at 1.1 to 1.3, and its z rotation is its heading measured from
        // up, negated, in degrees.
        Assert.InRange(v.magnitude, 1.1f, 1.3f);
        Assert.NotEqual(start, m.transform.position);
        Assert.Equal(Mathf.RoundToInt(Mathf.Atan2(v.x, v.y) * -180f / Mathf.PI), m.transform.eulerAngles.z, 0);
    }

    [Fact]
    public void AStatusTakesOverTheControlsUntilItLapses()
    {
        Shooter();
        // Confused makes held D drive the player at 2.3 to 2.5; after it lapses, 30 frames of D
        // move the player the normal 1.8 to 2.1.
        Run("status Confused 1", "hold D 20");
        Assert.InRange(Get<Rigidbody2D>("Player").velocity.magnitude, 2.3f, 2.5f);
        Run("wait 40");
        float x = Pos("Player").x;
        Run("hold D 30");
        Assert.InRange(Pos("Player").x - x, 1.8f, 2.1f);
    }

    [Fact]
    public void MonsterContactHurtsThePlayerAndAtZeroTheLevelIsLost()
    {
        GameController gc = Shooter();
        PlayerStatus ps = Get<PlayerStatus>("Player");
        ps.Health = 2;
        // A monster half a unit away hurts the player once; moving it off and back gives a second
        // contact, which takes the last health and loses the level.
        StillMonsterAt(0.5f, 0f);
        Run("wait 2");
        Assert.Equal(1, ps.Health);
        StillMonsterAt(3f, 3f);
        Run("wait 2");
        StillMonsterAt(0.5f, 0f);
        Run("wait 2");
        Assert.False(gc.isGameRunning());
        Assert.False(gc.isGameAlreadyWon());
    }

    [Fact]
    public void TheSpawnerSpawnsFromItsPoolNoSoonerThanItsDelay()
    {
        Shooter();
        // The third monster appears between 55 and 65 frames, at (5, -3.5).
        Run("wait 55");
        Assert.Equal(2, All<MonsterStatus>().Length);
        Run("wait 10");
        Assert.Equal(3, All<MonsterStatus>().Length);
        Assert.Equal(new Vector3(5f, -3.5f), All<MonsterStatus>()[2].transform.position, new Near(0.1f));
    }

    [Fact]
    public void ClassicInputWalksAndFiresWhereTheMouseIs()
    {
        Shooter(classic: true);
        Run("hold D 30");
        Assert.InRange(Pos("Player").x, 1.8f, 2.1f);
        // After walking to about x 2, aiming at (2, -4) points straight down, so the classic shot
        // also goes down at 20.
        Run("wait 65", Aim(2, -4), "click 0", "wait 1");
        Vector2 v = All<ProjectileCollision>()[0].GetComponent<Rigidbody2D>().velocity;
        Assert.InRange(v.y, -20.1f, -19.9f);
        Assert.Equal(5, Get<GunSubController>("Player").gunInfo.loadedAmmo);
    }

    [Fact]
    public void AStunTintsTheMonsterWhiteUntilItEnds()
    {
        Shooter();
        MonsterStatus m = All<MonsterStatus>()[0];
        SpriteRenderer sr = m.GetComponent<SpriteRenderer>();
        Color grey = sr.color;
        // A stun turns the sprite white at once, and its color returns within 8 frames.
        m.Stun(0.1f, Vector2.zero);
        Assert.Equal(Color.white, sr.color);
        Run("wait 8");
        Assert.Equal(grey, sr.color);
    }

    [Fact]
    public void LevelBoxesEndTheLevelWithTheirResult()
    {
        GameController gc = Shooter();
        // The box at the top right wins and counts up to level 2; after the 130-frame break the
        // level runs, and the box at the top left loses without changing the number.
        Put("Player", 6.3f, 3.6f);
        Run("hold D 10");
        Assert.True(gc.isGameAlreadyWon());
        Assert.Equal(2, gc.LevelNum);
        Run("wait 130");
        Assert.True(gc.isGameRunning());
        Put("Player", -6.3f, 3.6f);
        Run("hold A 10");
        Assert.False(gc.isGameRunning() || gc.isGameAlreadyWon());
        Assert.Equal(2, gc.LevelNum);
    }
}

// Compares vectors to within a distance.
class Near : System.Collections.Generic.IEqualityComparer<Vector3>
{
    readonly float d;
    public Near(float d) { this.d = d; }
    public bool Equals(Vector3 a, Vector3 b) { return (a - b).magnitude <= d; }
    /// <summary>
    /// Every vector hashes the same, so matching depends on Equals alone.
    /// </summary>
    public int GetHashCode(Vector3 v) { return 0; }
}
