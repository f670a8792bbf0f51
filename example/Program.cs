// The start: builds a scene and plays it from an input script read on standard input, a line each,
// printing what the scene holds after each line.
//   dotnet run --project example -- shooter [classic] < example/shooter.txt
//   dotnet run --project example -- platformer < example/platformer.txt
// Lines: hold KEY[+KEY] FRAMES | press KEY | mouse X Y | click BUTTON | wait FRAMES |
//        status NAME SECONDS | quit; '#' starts a comment.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
    public static int Main(string[] args)
    {
        Scenes.ClassicInput = args.Contains("classic");
        Start(args.Contains("platformer") ? Scenes.Platformer : Scenes.Shooter);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            Run(line);
            Console.Write(Report());
        }
        return 0;
    }

    public static void Start(int scene)
    {
        Engine.Reset();
        Engine.LevelBuilder = Scenes.Build;
        Engine.Begin(scene);
        Engine.Frame();
    }

    public static void Run(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (w[0])
        {
            case "hold":
            case "press":
                KeyCode[] keys = w[1].Split('+').Select(k => Enum.Parse<KeyCode>(k, true)).ToArray();
                foreach (KeyCode k in keys) Input.SetKey(k, true);
                Engine.Frames(w[0] == "press" ? 1 : int.Parse(w[2]));
                foreach (KeyCode k in keys) Input.SetKey(k, false);
                break;
            case "mouse":
                Input.mousePosition = new Vector3(Number(w[1]), Number(w[2]));
                break;
            case "click":
                Input.SetMouseButton(int.Parse(w[1]), true);
                Engine.Frame();
                Input.SetMouseButton(int.Parse(w[1]), false);
                break;
            case "wait":
                Engine.Frames(int.Parse(w[1]));
                break;
            case "status":
                StatusControlRouter router = GameObject.Find("Player").GetComponent<StatusControlRouter>();
                if (router != null) router.AddStatus(w[1], Number(w[2]));
                else Console.WriteLine("  this player has no status router");
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                Console.WriteLine("unknown line: " + line);
                break;
        }
    }

    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static int Count(string name) { return Object.FindObjectsOfType<Transform>().Count(t => t.name == name); }

    public static string Report()
    {
        StringBuilder r = new StringBuilder();
        GameObject g = GameObject.Find("GameController");
        if (g == null) return "the game has quit; drops left: " + Count("Drop") + "\n";
        GameController gc = g.GetComponent<GameController>();
        r.AppendFormat("  t {0:F2}  level {1}  running {2}  won {3}\n", Time.time, gc.LevelNum, gc.isGameRunning(), gc.isGameAlreadyWon());
        GameObject p = GameObject.Find("Player");
        if (p != null && p.GetComponent<PlayerStatus>() != null)
        {
            GunSubController gun = p.GetComponent<GunSubController>();
            r.AppendFormat("  player {0} health {1}  gun angle {2}  ammo {3}/{4} secondary {5}  reload bar {6}\n",
                p.transform.position, p.GetComponent<PlayerStatus>().Health, gun.gun.eulerAngles.z, gun.gunInfo.loadedAmmo,
                gun.gunInfo.Ammo, gun.secondaryInfo.loadedAmmo,
                gun.ReloadBar.GetComponent<Renderer>().enabled ? gun.ReloadBar.localScale.x.ToString("F2") : "hidden");
            foreach (MonsterStatus m in Object.FindObjectsOfType<MonsterStatus>())
                r.AppendFormat("  monster {0} health {1}{2}\n", m.transform.position, m.Health,
                    m.GetComponent<SpriteRenderer>().color.Equals(Color.white) ? " stunned (white)" : "");
            r.AppendFormat("  bullets {0}  shards {1}  juice {2}  drops {3}\n", Count("Bullet"), Count("Shard"), Count("Juice"), Count("Drop"));
            return r.ToString();
        }
        foreach (string name in new[] { "Player", "Enemy" })
        {
            GameObject a = GameObject.Find(name);
            if (a == null) continue;
            PlatformerMovementController mc = a.GetComponent<PlatformerMovementController>();
            r.AppendFormat("  {0} {1} {2} facing {3} health {4}{5}\n", name.ToLower(), a.transform.position, mc.state, mc.Facing,
                a.GetComponent<ActorStatus>().Health, a.GetComponent<MeleeController>().IsSwinging() ? " swinging" : "");
        }
        GameObject d = GameObject.Find("Dummy"), b = GameObject.Find("Ball");
        if (d != null) r.AppendFormat("  dummy {0} health {1}\n", d.transform.position, d.GetComponent<StatusBasic>().Health);
        r.AppendFormat("  ball {0} velocity {1}  time scale {2:F2}  sounds {3}\n", b.transform.position, b.GetComponent<Rigidbody2D>().velocity,
            Time.timeScale, string.Join(" ", b.GetComponents<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name)));
        r.AppendFormat("  blocks {0}\n", string.Join(" ", Object.FindObjectsOfType<BlockController>().Select(k => k.name + ":" + k.hitsRemaining)));
        r.AppendFormat("  camera x {0:F2}  background x {1:F2}\n", GameObject.Find("Main Camera").transform.position.x,
            GameObject.Find("Background").transform.position.x);
        return r.ToString();
    }
}
