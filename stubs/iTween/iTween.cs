// Replaces iTween, the third-party tweening library the scripts call, which no registry serves. Written from its
// callers in src/, with only what they use: Hash, MoveTo, ValueTo, ScaleTo, FadeTo, RotateTo, ShakePosition, Stop
// and the EaseType values they name. Each tween is an iTween component on the tweened object, advanced by its Update
// on game time (real time with "ignoretimescale"). "onupdate" and "oncomplete" are sent by name (SendMessage) to
// "onupdatetarget"/"oncompletetarget" or else the tweened object; keys match without regard to case. ValueTo eases
// float, int and Vector2 values (sent as the same type); without an "easetype" a tween is linear. A new tween of the
// same kind on an object replaces the running one (ValueTo tweens run side by side), so one move ends in one
// "oncomplete"; a new one with the same arguments as the running one is dropped and the running one goes on.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInOutExpo, easeOutCirc }

    enum Kind { Move, Value, Scale, Fade, Rotate, Shake }

    Kind kind;
    Hashtable args;
    EaseType ease;
    float time, delay, elapsed;
    bool begun, done, loop, realTime;
    object from, to;
    Vector3[] points;
    Vector3 shakeStart, shakeAmount;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, args); }
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, Kind.Value, args); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.Scale, args); }
    public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }
    public static void FadeTo(GameObject target, Hashtable args) { Launch(target, Kind.Fade, args); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, Kind.Rotate, args); }
    public static void ShakePosition(GameObject target, Vector3 amount, float time) { Launch(target, Kind.Shake, Hash("amount", amount, "time", time)); }

    // Ends every tween on the object where it stands, without its "oncomplete".
    public static void Stop(GameObject target)
    {
        foreach (iTween t in Running(target)) t.End();
    }

    static iTween[] Running(GameObject target)
    {
        return target.GetComponentsInChildren<iTween>(true).Where(t => t.gameObject == target && !t.done).ToArray();
    }

    static void Launch(GameObject target, Kind kind, Hashtable args)
    {
        args = new Hashtable(args, StringComparer.OrdinalIgnoreCase);
        if (kind != Kind.Value)
            foreach (iTween old in Running(target).Where(t => t.kind == kind))
            {
                if (old.args.Count == args.Count && args.Keys.Cast<object>().All(k => Equals(old.args[k], args[k]))) return;
                if (kind == Kind.Shake && old.begun) old.transform.position = old.shakeStart;
                old.End();
            }
        iTween t = target.AddComponent<iTween>();
        t.kind = kind;
        t.args = args;
        t.ease = args["easetype"] is EaseType ? (EaseType)args["easetype"] : EaseType.linear;
        t.time = Number("time", args, 1f);
        t.delay = Number("delay", args, 0f);
        t.loop = "loop".Equals(args["looptype"] as string, StringComparison.OrdinalIgnoreCase);
        t.realTime = args["ignoretimescale"] is bool && (bool)args["ignoretimescale"];
    }

    static float Number(string key, Hashtable args, float otherwise) { return args[key] == null ? otherwise : Convert.ToSingle(args[key]); }
    static Vector3 Vector(object v) { return v is Vector2 ? (Vector3)(Vector2)v : (Vector3)v; }

    void End()
    {
        done = true;
        Destroy(this);
    }

    void Update()
    {
        if (done || args == null) return;
        elapsed += realTime ? Time.unscaledDeltaTime : Time.deltaTime;
        if (elapsed < delay) return;
        if (!begun) Begin();
        float t = time <= 0f ? 1f : Mathf.Clamp01((elapsed - delay) / time);
        Apply(t >= 1f ? 1f : Ease(ease, t), t >= 1f);
        if (t < 1f) return;
        if (loop) { elapsed = delay; return; }
        End();
        Send("oncomplete", null);
    }

    // Takes the start values when the tween starts (after its delay).
    void Begin()
    {
        begun = true;
        Transform tr = transform;
        switch (kind)
        {
            case Kind.Move:
                Vector3 end = args["position"] != null ? Vector(args["position"]) : tr.position;
                points = args["path"] is Vector3[] ? new[] { tr.position }.Concat((Vector3[])args["path"]).ToArray() : new[] { tr.position, Axes(end) };
                if (args["speed"] != null) time = Length(points.Length - 1) / Number("speed", args, 1f);
                break;
            case Kind.Value: from = args["from"]; to = args["to"]; break;
            case Kind.Scale: from = tr.localScale; to = Vector(args["scale"]); break;
            case Kind.Rotate: from = tr.rotation.eulerAngles; to = Axes(tr.rotation.eulerAngles); break;
            case Kind.Fade: from = Colours().Select(c => c.a).DefaultIfEmpty(1f).First(); to = Number("alpha", args, 0f); break;
            case Kind.Shake: shakeStart = tr.position; shakeAmount = Vector(args["amount"]); break;
        }
    }

    // The value with its "x", "y" and "z" keys put in.
    Vector3 Axes(Vector3 v)
    {
        return new Vector3(Number("x", args, v.x), Number("y", args, v.y), Number("z", args, v.z));
    }

    float Length(int segments)
    {
        float length = 0f;
        for (int i = 0; i < segments; i++) length += Vector3.Distance(points[i], points[i + 1]);
        return length;
    }

    void Apply(float e, bool last)
    {
        Transform tr = transform;
        switch (kind)
        {
            case Kind.Move: tr.position = OnPath(e); break;
            case Kind.Scale: tr.localScale = Lerp((Vector3)from, (Vector3)to, e); break;
            case Kind.Rotate: tr.rotation = Quaternion.Euler(Lerp((Vector3)from, (Vector3)to, e)); break;
            case Kind.Fade: SetAlpha((float)from + ((float)to - (float)from) * e); break;
            case Kind.Shake:
                float fade = 1f - e;
                tr.position = last ? shakeStart : shakeStart + new Vector3(Jitter(shakeAmount.x * fade), Jitter(shakeAmount.y * fade), Jitter(shakeAmount.z * fade));
                break;
            case Kind.Value: Send("onupdate", Interpolate(from, to, e)); break;
        }
    }

    static float Jitter(float range) { return UnityEngine.Random.Range(-range, range); }
    static Vector3 Lerp(Vector3 a, Vector3 b, float e) { return a + (b - a) * e; }

    static object Interpolate(object a, object b, float e)
    {
        if (a is Vector2 || a is Vector3)
        {
            Vector3 v = Lerp(Vector(a), Vector(b), e);
            return a is Vector2 ? (object)(Vector2)v : v;
        }
        float f = Convert.ToSingle(a) + (Convert.ToSingle(b) - Convert.ToSingle(a)) * e;
        return a is int ? (object)(int)Math.Round(f) : f;
    }

    // The point at fraction e of the path's length.
    Vector3 OnPath(float e)
    {
        float left = e * Length(points.Length - 1);
        for (int i = 0; i + 1 < points.Length; i++)
        {
            float d = Vector3.Distance(points[i], points[i + 1]);
            if (left <= d && d > 0f) return Lerp(points[i], points[i + 1], left / d);
            left -= d;
        }
        return points[points.Length - 1];
    }

    Color[] Colours()
    {
        return GetComponentsInChildren<SpriteRenderer>().Select(r => r.color).Concat(GetComponentsInChildren<Graphic>().Select(g => g.color)).ToArray();
    }

    void SetAlpha(float a)
    {
        foreach (SpriteRenderer r in GetComponentsInChildren<SpriteRenderer>()) r.color = new Color(r.color.r, r.color.g, r.color.b, a);
        foreach (Graphic g in GetComponentsInChildren<Graphic>()) g.color = new Color(g.color.r, g.color.g, g.color.b, a);
    }

    void Send(string key, object value)
    {
        string method = args[key] as string;
        GameObject target = args[key + "target"] as GameObject ?? gameObject;
        if (!string.IsNullOrEmpty(method)) target.SendMessage(method, value);
    }

    static float Ease(EaseType type, float t)
    {
        switch (type)
        {
            case EaseType.easeInOutExpo:
                if (t <= 0f) return 0f;
                return t < 0.5f ? 0.5f * (float)Math.Pow(2, 20 * t - 10) : 1f - 0.5f * (float)Math.Pow(2, 10 - 20 * t);
            case EaseType.easeOutCirc: return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
            default: return t;
        }
    }
}
