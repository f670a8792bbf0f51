// Runs the example's scenes and input lines, as the start does, for the tests.
using System.Globalization;
using UnityEngine;
using Object = UnityEngine.Object;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    public static GameController Shooter(bool classic = false)
    {
        Scenes.ClassicInput = classic;
        Program.Start(Scenes.Shooter);
        return Get<GameController>("GameController");
    }

    public static GameController Platformer()
    {
        Scenes.ClassicInput = false;
        Program.Start(Scenes.Platformer);
        return Get<GameController>("GameController");
    }

    public static void Run(params string[] lines)
    {
        foreach (string line in lines) Program.Run(line);
    }

    // The mouse line that points at a world point, with the camera at the origin.
    public static string Aim(float x, float y)
    {
        return string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", 400 + 60 * x, 300 + 60 * y);
    }

    public static T Get<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }

    public static Vector3 Pos(string name) { return GameObject.Find(name).transform.position; }

    public static void Put(string name, float x, float y) { GameObject.Find(name).transform.position = new Vector3(x, y); }

    public static T[] All<T>() where T : Object { return Object.FindObjectsOfType<T>(); }

    public static int Count(string name)
    {
        int n = 0;
        foreach (Transform t in All<Transform>()) if (t.name == name) n++;
        return n;
    }
}
