// Stand-in for iTween (the tween library): a small replacement written from this project's calls; each tween is a component of its target, advanced by Update.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// Only seven ease curves exist here; iTween's own EaseType has many more members, such as
    /// easeOutQuad or spring.
    /// </summary>
    public enum EaseType
    {
        linear,
        easeInQuad,
        easeOutCubic,
        easeInOutCubic,
        easeInBack,
        easeOutBack,
        easeInOutBack
    }

    /// <summary>
    /// There is no loop member here; iTween's LoopType also has loop, which restarts from the start
    /// on each cycle.
    /// </summary>
    public enum LoopType
    {
        none,
        pingPong
    }

    private enum Kind { Scale, Move, MoveBy, Rotate, Color, Value }

    /// <summary>One tweened value: its start, its end and where each step goes.</summary>
    private class Channel
    {
        public float[] From;
        public float[] To;
        public System.Action<float[]> Apply;
    }

    private Kind kind;
    private Hashtable args;
    private float time;
    private float delay;
    private float elapsed;
    private EaseType? easeType;
    private LoopType loopType;
    private bool running;
    private bool forward = true;
    private List<Channel> channels;

    /// <summary>
    /// With an odd number of arguments the last one is silently dropped here, while iTween's Hash
    /// logs an error and returns null.
    /// </summary>
    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            hash.Add(args[i], args[i + 1]);
        }
        return hash;
    }

    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale); }
    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move); }
    public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveBy); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate); }
    public static void FadeTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Color); }
    public static void ColorTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Color); }
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value); }

    /// <summary>Stops every tween on the target; no oncomplete is sent.</summary>
    public static void Stop(GameObject target)
    {
        foreach (var tween in target.GetComponents<iTween>())
        {
            tween.Halt();
        }
    }

    private static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        // A new tween of the same kind takes over from the one still running.
        foreach (var other in target.GetComponents<iTween>())
        {
            if (other.running && other.kind == kind &&
                (kind != Kind.Value || Equals(other.args["onupdate"], args["onupdate"])))
            {
                other.Halt();
            }
        }
        var tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
        tween.time = args.ContainsKey("time") ? ToFloat(args["time"]) : 1f;
        tween.delay = args.ContainsKey("delay") ? ToFloat(args["delay"]) : 0f;
        // Only enum values count for easetype and looptype. Names given as strings, which iTween
        // also parses, fall back here to the default curve and to no loop.
        tween.easeType = args["easetype"] as EaseType?;
        tween.loopType = args["looptype"] is LoopType ? (LoopType)args["looptype"] : LoopType.none;
        tween.running = true;
    }

    private void Halt()
    {
        running = false;
        Destroy(this);
    }

    void Update()
    {
        if (!running) return;
        elapsed += Time.deltaTime;
        if (elapsed < delay) return;
        // Start values are read when the delay is over, as the object stands then.
        if (channels == null) Begin();

        float t = time > 0f ? (elapsed - delay) / time : 1f;
        if (t > 1f) t = 1f;
        Apply(forward ? t : 1f - t);
        if (t < 1f) return;

        if (loopType == LoopType.pingPong)
        {
            forward = !forward;
            elapsed -= time;
            return;
        }
        Halt();
        Send(args["oncomplete"] as string, args["oncompletetarget"] as GameObject, args["oncompleteparams"]);
    }

    private void Begin()
    {
        channels = new List<Channel>();
        Transform tr = transform;
        bool local = args["islocal"] is bool && (bool)args["islocal"];
        switch (kind)
        {
        case Kind.Scale:
            Add(Floats(tr.localScale), Target(Floats(tr.localScale), "scale", false), v => tr.localScale = ToVector3(v));
            break;
        case Kind.Move:
        case Kind.MoveBy:
            {
                float[] from = Floats(local ? tr.localPosition : tr.position);
                float[] to = kind == Kind.Move ? Target(from, "position", false) : Target(from, "amount", true);
                Add(from, to, v =>
                {
                    if (local) tr.localPosition = ToVector3(v);
                    else tr.position = ToVector3(v);
                });
            }
            break;
        case Kind.Rotate:
            {
                float[] from = Floats(local ? tr.localEulerAngles : tr.eulerAngles);
                float[] to = Target(from, null, false);
                for (int i = 0; i < 3; i++)
                {
                    // the shorter way round
                    float d = (to[i] - from[i]) % 360f;
                    if (d > 180f) d -= 360f;
                    if (d < -180f) d += 360f;
                    to[i] = from[i] + d;
                }
                Add(from, to, v =>
                {
                    if (local) tr.localEulerAngles = ToVector3(v);
                    else tr.eulerAngles = ToVector3(v);
                });
            }
            break;
        case Kind.Color:
            foreach (var graphic in GetComponentsInChildren<Graphic>())
            {
                var g = graphic;
                Add(Floats(g.color), ColorTarget(g.color), v => g.color = ToColor(v));
            }
            foreach (var renderer in GetComponentsInChildren<Renderer>())
            {
                var sprite = renderer as SpriteRenderer;
                if (sprite != null)
                {
                    Add(Floats(sprite.color), ColorTarget(sprite.color), v => sprite.color = ToColor(v));
                    continue;
                }
                var material = renderer.material;
                if (material == null) continue;
                Add(Floats(material.color), ColorTarget(material.color), v => material.color = ToColor(v));
            }
            break;
        case Kind.Value:
            {
                object from = args["from"];
                object to = args["to"];
                if (from is Color)
                    Add(Floats((Color)from), Floats((Color)to), v => SendUpdate(ToColor(v)));
                else if (from is Vector3)
                    Add(Floats((Vector3)from), Floats((Vector3)to), v => SendUpdate(ToVector3(v)));
                else if (from is Vector2)
                    Add(new[] { ((Vector2)from).x, ((Vector2)from).y }, new[] { ((Vector2)to).x, ((Vector2)to).y },
                        v => SendUpdate(new Vector2(v[0], v[1])));
                else
                    Add(new[] { ToFloat(from) }, new[] { ToFloat(to) }, v => SendUpdate(v[0]));
            }
            break;
        }
    }

    private void Add(float[] from, float[] to, System.Action<float[]> apply)
    {
        channels.Add(new Channel { From = from, To = to, Apply = apply });
    }

    private void Apply(float t)
    {
        float e = Ease(t);
        foreach (var channel in channels)
        {
            var v = new float[channel.From.Length];
            for (int i = 0; i < v.Length; i++)
            {
                v[i] = channel.From[i] + (channel.To[i] - channel.From[i]) * e;
            }
            channel.Apply(v);
        }
    }

    /// <summary>The end point: a whole Vector3 under wholeKey, then any of x, y, z; relative adds them to the start.</summary>
    private float[] Target(float[] from, string wholeKey, bool relative)
    {
        float[] to = (float[])from.Clone();
        if (wholeKey != null && args[wholeKey] is Vector3)
        {
            float[] whole = Floats((Vector3)args[wholeKey]);
            for (int i = 0; i < 3; i++) to[i] = relative ? to[i] + whole[i] : whole[i];
        }
        string[] keys = { "x", "y", "z" };
        for (int i = 0; i < 3; i++)
        {
            if (args.ContainsKey(keys[i])) to[i] = (relative ? to[i] : 0f) + ToFloat(args[keys[i]]);
        }
        return to;
    }

    private float[] ColorTarget(Color from)
    {
        float[] to = args["color"] is Color ? Floats((Color)args["color"]) : Floats(from);
        string[] keys = { "r", "g", "b", "a" };
        for (int i = 0; i < 4; i++)
        {
            if (args.ContainsKey(keys[i])) to[i] = ToFloat(args[keys[i]]);
        }
        if (args.ContainsKey("alpha")) to[3] = ToFloat(args["alpha"]);
        return to;
    }

    private void SendUpdate(object value)
    {
        Send(args["onupdate"] as string, args["onupdatetarget"] as GameObject, value);
    }

    private void Send(string method, GameObject target, object value)
    {
        if (method == null) return;
        (target ?? gameObject).SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
    }

    private float Ease(float t)
    {
        const float s = 1.70158f;
        switch (easeType)
        {
        case EaseType.linear:
            return t;
        case EaseType.easeInQuad:
            return t * t;
        case EaseType.easeOutCubic:
            {
                float u = t - 1f;
                return u * u * u + 1f;
            }
        case EaseType.easeInOutCubic:
            {
                if (t < 0.5f) return 4f * t * t * t;
                float u = 2f * t - 2f;
                return u * u * u / 2f + 1f;
            }
        case EaseType.easeInBack:
            return t * t * ((s + 1f) * t - s);
        case EaseType.easeOutBack:
            {
                float u = t - 1f;
                return u * u * ((s + 1f) * u + s) + 1f;
            }
        case EaseType.easeInOutBack:
            {
                const float s2 = s * 1.525f;
                float u = 2f * t;
                if (u < 1f) return u * u * ((s2 + 1f) * u - s2) / 2f;
                u -= 2f;
                return (u * u * ((s2 + 1f) * u + s2) + 2f) / 2f;
            }
        default:
            // no easetype given: a quick start that settles exponentially
            return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
        }
    }

    private static float ToFloat(object value)
    {
        return System.Convert.ToSingle(value);
    }

    private static float[] Floats(Vector3 v) { return new[] { v.x, v.y, v.z }; }
    private static float[] Floats(Color c) { return new[] { c.r, c.g, c.b, c.a }; }
    private static Vector3 ToVector3(float[] v) { return new Vector3(v[0], v[1], v[2]); }
    private static Color ToColor(float[] v) { return new Color(v[0], v[1], v[2], v[3]); }
}
