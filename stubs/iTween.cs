// Replacement for the iTween tween library (not iTween's code): only the members that the scripts
// call. Each tween is a component on its target that advances by Time.deltaTime every frame.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutBack }

    string kind;
    Hashtable args;
    float elapsed;
    float done;          // how far the tween had moved its target, from 0 to 1 of the amount
    Vector3 shaken;      // the shake's current offset

    public static Hashtable Hash(params object[] keysAndValues)
    {
        Hashtable h = new Hashtable();
        for (int i = 0; i + 1 < keysAndValues.Length; i += 2) h[keysAndValues[i]] = keysAndValues[i + 1];
        return h;
    }

    // Plays audioclip once on audiosource at volume, after delay.
    public static void Stab(GameObject target, Hashtable args) { Launch(target, "stab", args); }

    // The scale jumps out by amount and settles back over time.
    public static void PunchScale(GameObject target, Hashtable args) { Launch(target, "punch", args); }

    // Moves the position by amount over time.
    public static void MoveBy(GameObject target, Hashtable args) { Launch(target, "move", args); }

    // Shakes the position at random within amount for time, then puts it back.
    public static void ShakePosition(GameObject target, Vector3 amount, float time)
    {
        Launch(target, "shake", Hash("amount", amount, "time", time));
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween t in target.GetComponents<iTween>()) t.Finish(false);
    }

    static void Launch(GameObject target, string kind, Hashtable args)
    {
        iTween t = target.AddComponent<iTween>();
        t.kind = kind;
        t.args = args;
    }

    float Number(string key)
    {
        return args.ContainsKey(key) ? System.Convert.ToSingle(args[key]) : 0f;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float time = Number("time");
        float t = elapsed - Number("delay");
        if (t < 0f) { return; }
        if (kind == "stab")
        {
            AudioSource src = (AudioSource)args["audiosource"];
            src.clip = (AudioClip)args["audioclip"];
            src.volume = Number("volume");
            src.Play();
            Finish(true);
            return;
        }
        float p = time <= 0f ? 1f : Mathf.Min(1f, t / time);
        Vector3 amount = (Vector3)args["amount"];
        if (kind == "punch")
        {
            // Out by the whole amount at once, then easing back to nothing.
            float now = (1f - p) * (1f - p);
            transform.localScale += amount * (now - done);
            done = now;
        }
        else if (kind == "move")
        {
            float now = Ease(p);
            transform.position += amount * (now - done);
            done = now;
        }
        else if (kind == "shake")
        {
            Vector3 next = p >= 1f ? Vector3.zero : new Vector3(amount.x * Random(), amount.y * Random(), amount.z * Random());
            transform.position += next - shaken;
            shaken = next;
        }
        if (p >= 1f) { Finish(true); }
    }

    float Ease(float p)
    {
        if (!args.ContainsKey("easetype") || (EaseType)args["easetype"] != EaseType.easeOutBack) { return p; }
        // Overshoots by about a tenth near the end, then settles on the target.
        const float s = 1.70158f;
        float q = p - 1f;
        return 1f + (s + 1f) * q * q * q + s * q * q;
    }

    static float Random()
    {
        return (float)(Shared.NextDouble() * 2.0 - 1.0);
    }

    static readonly System.Random Shared = new System.Random(0);

    void Finish(bool complete)
    {
        enabled = false;
        Destroy(this);
        if (complete && args.ContainsKey("oncomplete")) { gameObject.SendMessage((string)args["oncomplete"]); }
    }
}
