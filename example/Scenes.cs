// The host's part: builds the two scenes in code from the project's own components, set up as a
// Unity scene and its prefabs would hold them, with blank placeholder art and named sound clips.
// Scene objects are built as prefabs and placed with Instantiate, so their inspector values are set
// before Awake, as in a loaded scene.
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
    public const int Shooter = 0, Platformer = 1;
    public const int GroundLayer = 8, PlayerLayer = 9, ShotLayer = 10, EnemyLayer = 11, BallLayer = 12, BlocksLayer = 13;

    // The shooter's option: InputController and PlayerMovementController in place of InputExecutor.
    public static bool ClassicInput;

    public static void Build(int level)
    {
        if (level == Shooter) BuildShooter();
        else BuildPlatformer();
    }

    static GameObject Make(string name, float x, float y, Transform parent = null)
    {
        GameObject go = parent == null ? Engine.Prefab(name) : new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y);
        if (parent != null) go.layer = parent.gameObject.layer;
        return go;
    }

    static GameObject Place(GameObject prefab) { return (GameObject)Object.Instantiate(prefab); }

    static BoxCollider2D Box(GameObject go, float w, float h, bool trigger = false)
    {
        BoxCollider2D c = go.AddComponent<BoxCollider2D>();
        c.size = new Vector2(w, h);
        c.isTrigger = trigger;
        return c;
    }

    // A moving body on a layer: a rigidbody, a box of that size and placeholder art.
    static GameObject Mover(string name, float x, float y, int layer, float w, float h)
    {
        GameObject go = Make(name, x, y);
        go.layer = layer;
        go.AddComponent<Rigidbody2D>();
        Box(go, w, h);
        Art(go);
        return go;
    }

    static SpriteRenderer Art(GameObject go)
    {
        SpriteRenderer r = go.AddComponent<SpriteRenderer>();
        r.sprite = new Sprite { name = go.name };
        return r;
    }

    static AudioClip Clip(string name) { return new AudioClip { name = name }; }

    static GameController Controller()
    {
        GameObject found = GameObject.Find("GameController");
        if (found != null) return found.GetComponent<GameController>();
        GameObject go = Make("GameController", 0f, 0f);
        go.AddComponent<GameController>();
        GameController gc = Place(go).GetComponent<GameController>();
        // A fixed seed, so that a script plays the same way each run.
        gc.rand = new System.Random(1);
        return gc;
    }

    static void Camera(Transform follow)
    {
        GameObject cam = Make("Main Camera", 0f, 0f);
        cam.transform.localPosition = new Vector3(0f, 0f, -10f);
        cam.AddComponent<Camera>();
        if (follow != null) cam.AddComponent<CameraPlatformerFollow>();
        cam = Place(cam);
        if (follow != null) cam.GetComponent<CameraPlatformerFollow>().Player = follow;
    }

    static GameObject Expiring(string name, float seconds)
    {
        GameObject go = Make(name, 0f, 0f);
        Art(go);
        go.AddComponent<DestroyTimer>().Countdown = seconds;
        return go;
    }

    static void TestBox(string name, float x, float y, bool win)
    {
        GameObject box = Make(name, x, y);
        Box(box, 0.5f, 0.5f);
        Art(box);
        box.AddComponent<TestBoxCollision>().WinResult = win;
        Place(box);
    }

    // ---- Shooter ----

    static Gun NewGun(string name, Transform projectile, Transform flash, int ammo, bool automatic)
    {
        return new Gun
        {
            Name = name, Projectile = projectile, MuzzleFlashPrefab = flash, Ammo = ammo, Automatic = automatic,
            MuzzleSpeed = 20f, Range = 10f, RefireDelay = 0.15f, ReloadTime = 1f, Kickback = 0.2f, Kicktime = 0.1f
        };
    }

    static Transform Armed(GameObject holder, out GunSubController gunsub, Gun primary, Gun secondary)
    {
        GameObject gun = Make("Gun", 0f, 0.03f, holder.transform);
        Art(gun);
        Make("FirePoint", 0f, 0f, gun.transform);
        gunsub = holder.AddComponent<GunSubController>();
        gunsub.gun = gun.transform;
        gunsub.gunInfo = primary;
        gunsub.secondaryInfo = secondary;
        return gun.transform;
    }

    static void BuildShooter()
    {
        Controller();
        Camera(null);
        Physics2D.IgnoreLayerCollision(ShotLayer, PlayerLayer);
        Physics2D.IgnoreLayerCollision(ShotLayer, ShotLayer);

        GameObject shard = Expiring("Shard", 0.3f);
        shard.AddComponent<Rigidbody2D>();
        GameObject explosion = Make("Explosion", 0f, 0f);
        Burst burst = explosion.AddComponent<Burst>();
        burst.ShardPrefab = shard.transform;
        burst.Count = 5;
        burst.ArcDeg = 360f;
        burst.SpredDist = 0.2f;
        burst.Speed = 3f;
        burst.Duration = 0.1f;

        GameObject bullet = Mover("Bullet", 0f, 0f, ShotLayer, 0.2f, 0.2f);
        bullet.AddComponent<ProjectileCollision>().ExplosionPrefab = explosion.transform;
        bullet.AddComponent<DestroyTimer>();
        Transform flash = Expiring("MuzzleFlash", 0.05f).transform;

        GameObject juice = Make("Juice", 0f, 0f);
        Art(juice);
        JuiceLifeCycle life = juice.AddComponent<JuiceLifeCycle>();
        life.LifeSpan = 1f;
        life.MoveTime = 0.3f;
        life.MoveVector = new Vector2(0f, -1f);
        life.Splatter = new Vector2(1f, 1f);
        GameObject drop = Make("Drop", 0f, 0f);
        Art(drop);

        // The player, with a pistol and a two-shot automatic secondary.
        GameObject player = Mover("Player", 0f, 0f, PlayerLayer, 0.8f, 0.8f);
        player.tag = "Player";
        if (ClassicInput)
        {
            player.AddComponent<InputController>();
            player.AddComponent<PlayerMovementController>();
        }
        else
        {
            StatusControlRouter router = player.AddComponent<StatusControlRouter>();
            player.AddComponent<InputExecutor>().Executor = router;
            router.DefaultExecutors = new List<AbstractControlExecutor> {
                player.AddComponent<DirectMoveExecutor>(), player.AddComponent<DirectGunExecutor>() };
            router.StatusControllers = new List<StatusController> { new StatusController {
                StatusName = "Confused", Executors = new List<AbstractControlExecutor> { player.AddComponent<ConfusedExecutor>() } } };
        }
        BasicMoveController move = player.AddComponent<BasicMoveController>();
        move.FullStopOnArrive = true;
        player.AddComponent<PlayerStatus>();
        Armed(player, out GunSubController gunsub, NewGun("Pistol", bullet.transform, flash, 6, false),
                NewGun("Burst", bullet.transform, flash, 2, true));
        GameObject bar = Make("ReloadBar", 0f, 0.7f, player.transform);
        Art(bar);
        gunsub.ReloadBar = bar.transform;
        Place(player);

        // Monsters wander confused, bleed juice when hit and drop their items when they die.
        GameObject monster = Mover("Monster", 0f, 0f, EnemyLayer, 0.8f, 0.8f);
        monster.tag = "Monster";
        monster.GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f);
        monster.AddComponent<BasicMoveController>();
        AutoExecuter auto = monster.AddComponent<AutoExecuter>();
        auto.Executor = monster.AddComponent<ConfusedExecutor>();
        auto.GunTransform = Armed(monster, out _, NewGun("Claw", bullet.transform, flash, 6, false),
                                    NewGun("Spit", bullet.transform, flash, 1, false));
        MonsterStatus mstat = monster.AddComponent<MonsterStatus>();
        mstat.Health = 3;
        mstat.WalkingSpeed = 2f;
        JuiceDropper dropper = monster.AddComponent<JuiceDropper>();
        dropper.JuicePrefabs = new List<Transform> { juice.transform };
        dropper.DropTimeSpan = 0.3f;
        dropper.DropInterval = 0.1f;
        dropper.PositionDelta = new Vector2(1f, 0f);
        mstat.DamageJuiceDropper = dropper;
        monster.AddComponent<MonsterCollision>();
        monster.AddComponent<DropOnDestroy>().Drops = new List<Transform> { drop.transform, drop.transform };
        monster.AddComponent<StunController>();
        monster.AddComponent<RotateFacingMovement>();
        Place(monster).transform.position = new Vector3(4f, 0f);
        Place(monster).transform.position = new Vector3(-3f, 3f);

        GameObject spawner = Make("Spawner", 5f, -3.5f);
        Spawner sp = spawner.AddComponent<Spawner>();
        sp.SpawnPrefab = monster.transform;
        sp.EnergyCost = 10f;
        sp.EnergyIncomePerSec = 2f;
        sp.EnergyStartingPool = 10f;
        sp.SpawnDelay = 1f;
        Place(spawner);

        TestBox("WinBox", 7f, 4f, true);
        TestBox("LoseBox", -7f, 4f, false);
    }

    // ---- Platformer ----

    static MeleeSwing Swing(string name, params Motion[] motions)
    {
        return new MeleeSwing { Name = name, Motions = new List<Motion>(motions) };
    }

    static Motion Move(float time, bool hits, float x0, float x1, float a0, float a1)
    {
        return new Motion { time = time, hits = hits, startPos = new Vector2(x0, 0f), endPos = new Vector2(x1, 0f), startAngle = a0, endAngle = a1 };
    }

    static void Legs(GameObject actor, PoseFoot[] feet)
    {
        for (int i = 0; i < 2; i++)
        {
            GameObject foot = Make("Foot" + i, -0.1f, -0.55f, actor.transform);
            Art(foot);
            feet[i] = foot.AddComponent<PoseFoot>();
            feet[i].FootNum = i;
            feet[i].StrideWidth = 0.4f;
            feet[i].StrideHeight = 0.15f;
            feet[i].StrideTime = 0.4f;
        }
    }

    // An actor: body, movement, status, posed feet, torso and a hand that swings "Stab".
    static GameObject Actor(string name, float x, int layer, int health, int speed)
    {
        GameObject actor = Mover(name, x, -2.9f, layer, 0.6f, 1.2f);
        PlatformerMovementController move = actor.AddComponent<PlatformerMovementController>();
        move.WalkOnLayers = (1 << GroundLayer) | (1 << BlocksLayer);
        move.JumpClip = Clip("Jump");
        move.LandClip = Clip("Land");
        ActorStatus stat = actor.AddComponent<ActorStatus>();
        stat.InitialMaxHealth = health;
        stat.InitialWalkingSpeed = speed;
        actor.AddComponent<HurtBox>();
        actor.AddComponent<PoseController>();
        Legs(actor, new PoseFoot[2]);
        GameObject torso = Make("Torso", 0f, 0.1f, actor.transform);
        Art(torso);
        PoseTorso pt = torso.AddComponent<PoseTorso>();
        pt.IdleBounceTime = 1f;
        pt.WalkingBounceTime = 0.4f;
        pt.IdleBounceHeight = 0.05f;
        pt.WalkingBounceHeight = 0.1f;

        GameObject hand = Make("Hand", 0.4f, 0f, actor.transform);
        Art(hand);
        Box(hand, 0.6f, 0.4f, true).enabled = false;
        hand.AddComponent<HitBox>();
        hand.AddComponent<PoseSwing>().swings = new List<MeleeSwing> {
            Swing("Idle", Move(0.5f, false, 0f, 0.05f, 0f, 5f), Move(0.5f, false, 0.05f, 0f, 5f, 0f)),
            Swing("Walking", Move(0.2f, false, -0.1f, 0.1f, 10f, -10f), Move(0.2f, false, 0.1f, -0.1f, -10f, 10f)) };
        MeleeController melee = actor.AddComponent<MeleeController>();
        melee.SwingClip = Clip("Swing");
        melee.Hand = hand.transform;
        melee.swings = new List<MeleeSwing> {
            Swing("Stab", Move(0.06f, false, 0f, -0.2f, 0f, 20f), Move(0.1f, true, -0.2f, 0.5f, 20f, -10f), Move(0.1f, false, 0.5f, 0f, -10f, 0f)) };
        return actor;
    }

    static void Solid(string name, float x, float y, float w, float h, int layer)
    {
        GameObject go = Make(name, x, y);
        go.layer = layer;
        Box(go, w, h);
        Art(go);
        if (name.StartsWith("Wall")) go.AddComponent<WallCollider>().BounceDirection = new Vector2(x < 0 ? 1f : -1f, 0f);
        Place(go);
    }

    static Transform Block(string name, int hits)
    {
        GameObject block = Make(name, 0f, 0f);
        block.layer = BlocksLayer;
        Box(block, 0.5f, 1.25f);
        Art(block);
        if (hits == 0) return block.transform;
        BlockController bc = block.AddComponent<BlockController>();
        bc.HitsToBreak = hits;
        bc.BreakClip = Clip("Break");
        if (hits > 1)
        {
            bc.BoostHit = new Vector2(-3f, 1f);
            block.AddComponent<MultiHitBlockSpriteChanger>().HitSprites = new List<Sprite> {
                new Sprite { name = "Cracked" }, new Sprite { name = "Chipped" }, new Sprite { name = "Whole" } };
        }
        return block.transform;
    }

    static void BuildPlatformer()
    {
        GameController gc = Controller();
        if (GameObject.Find("Ball") == null)
        {
            // The ball keeps across level loads with the controller it belongs to.
            GameObject ball = new GameObject("Ball");
            ball.transform.parent = gc.transform;
            ball.transform.localPosition = new Vector3(-3.5f, 0f);
            ball.layer = BallLayer;
            GameObject overlay = new GameObject("Overlay");
            overlay.transform.parent = ball.transform;
            Art(overlay).enabled = false;
            ball.AddComponent<Rigidbody2D>();
            Box(ball, 0.4f, 0.4f);
            Art(ball);
            ball.AddComponent<HurtBox>();
            BallStatus bs = ball.AddComponent<BallStatus>();
            bs.ImpactFlashPrefab = Expiring("ImpactFlash", 0.1f).transform;
            bs.BallTrailPrefab = Expiring("BallTrail", 0.1f).transform;
            bs.ScalePopOverlay = overlay.transform;
            bs.HitClip = Clip("Hit");
            bs.SmallBounceClip = Clip("SmallBounce");
            bs.BounceClip = Clip("Bounce");
        }

        Solid("Ground", 0f, -4f, 40f, 1f, GroundLayer);
        Solid("Platform", -4.6f, -1f, 3f, 0.5f, GroundLayer);
        Solid("WallLeft", -8.2f, 0f, 1f, 12f, GroundLayer);
        Solid("WallRight", 11.5f, 0f, 1f, 12f, GroundLayer);
        TestBox("Goal", -7.2f, -3.25f, true);

        GameObject player = GameObject.Find("Player");
        if (player == null)
        {
            GameObject proto = Actor("Player", -2.5f, PlayerLayer, 5, 4);
            proto.tag = "Player";
            proto.AddComponent<PlatformerInputController>();
            proto.AddComponent<MeleeInputController>();
            proto.GetComponent<ActorStatus>().isPlayer = true;
            player = Place(proto);
        }

        GameObject enemy = Actor("Enemy", 4f, EnemyLayer, 5, 2);
        AINavigator nav = enemy.AddComponent<AINavigator>();
        nav.WalkOnLayers = 1 << GroundLayer;
        nav.WallCheckLayers = (1 << GroundLayer) | (1 << BlocksLayer);
        AIController ai = enemy.AddComponent<AIController>();
        ai.PlayerScanLayers = 1 << PlayerLayer;
        ai.WalkOnLayers = 1 << GroundLayer;
        ai.Navigator = nav;
        ai.Moves = new List<AIMove> {
            new AIMove { weight = 3f, time = 0.4f, ScanLayers = 1 << PlayerLayer, ScanStart = new Vector2(0.3f, 0f), ScanEnd = new Vector2(1.2f, 0f), Swing = "Stab" },
            new AIMove { weight = 1f, time = 0.3f, ScanLayers = 1 << PlayerLayer, ScanStart = new Vector2(0.3f, 0f), ScanEnd = new Vector2(3f, 0f), Move = 1, Swing = "" } };
        Place(enemy);

        GameObject dummy = Mover("Dummy", -0.8f, -2.9f, EnemyLayer, 0.6f, 1.2f);
        dummy.GetComponent<Rigidbody2D>().drag = 3f;
        dummy.AddComponent<HurtBox>();
        dummy.AddComponent<StatusBasic>().Health = 3;
        Place(dummy);

        GameObject layer = Make("BlockLayer", 0f, 0f);
        BlockLayer bl = layer.AddComponent<BlockLayer>();
        Transform block = Block("Block", 1), multi = Block("MultiBlock", 3), health = Block("HealthBlock", 1);
        bl.ConcretePrefab = Block("Concrete", 0);
        bl.Quads = new List<BlockQuad> {
            new BlockQuad { Description = "plain", MinLayer = 0, MaxLayer = 6, FirstLevel = 1, LastLevel = 99, Weight = 2f,
                            BlockPrefabs = new List<Transform> { block, block, multi, block } },
            new BlockQuad { Description = "health", MinLayer = 0, MaxLayer = 6, FirstLevel = 1, LastLevel = 99, Weight = 1f,
                            BlockPrefabs = new List<Transform> { block, health, block, multi } } };
        Place(layer);

        Camera(player.transform);
        GameObject background = Make("Background", 0f, 0f);
        background.transform.localPosition = new Vector3(0f, 0f, 5f);
        Art(background);
        background.AddComponent<ParallaxMover>();
        Place(background);
    }
}
