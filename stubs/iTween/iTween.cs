// Stand-in for iTween (tween plug-in): a component added to the tweened object that interpolates position, scale,
// rotation or colour (UI Graphic or Renderer material) over frames and sends onstart/onupdate/oncomplete by name.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInQuart, easeOutQuart,
        easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint, easeInSine, easeOutSine, easeInOutSine, easeInExpo,
        easeOutExpo, easeInOutExpo, easeInCirc, easeOutCirc, easeInOutCirc, linear, spring, easeInBounce, easeOutBounce,
        easeInOutBounce, easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic, punch
    }
    public enum LoopType { none, loop, pingPong }
    public enum NamedValueColor { _Color, _SpecColor, _Emission, _ReflectColor }

    public string type, method;
    public EaseType easeType;
    public LoopType loopType;
    public float time, delay;
    public bool isRunning, isPaused;
    internal Hashtable args;
    float runningTime, percentage, delayLeft;
    bool started, reverse, realTime, local;
    Vector3 v0, v1;
    Color[] c0, c1;
    Func<Color>[] getColors;
    Action<Color>[] setColors;

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable(args.Length / 2);
        // An odd number of arguments silently drops the last one in this stub, whereas iTween logs
        // an error and returns null.
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void FadeTo(GameObject target, float alpha, float time) => FadeTo(target, Hash("alpha", alpha, "time", time));
    public static void FadeTo(GameObject target, Hashtable args)
    {
        args = CleanArgs(args);
        if (args.Contains("amount")) args["a"] = args["amount"];
        else if (args.Contains("alpha")) args["a"] = args["alpha"];
        ColorTo(target, args);
    }
    public static void ColorTo(GameObject target, Hashtable args)
    {
        args = CleanArgs(args);
        if (!args.Contains("includechildren") || (bool)args["includechildren"])
            foreach (Transform child in target.transform)
            {
                var copy = (Hashtable)args.Clone();
                copy["ischild"] = true;
                ColorTo(child.gameObject, copy);
            }
        if (!args.Contains("easetype")) args["easetype"] = EaseType.linear;
        Launch(target, args, "color", "to");
    }
    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, CleanArgs(args), "move", "to");
    public static void MoveFrom(GameObject target, Hashtable args)
    {
        args = CleanArgs(args);
        bool isLocal = args.Contains("islocal") && (bool)args["islocal"];
        var t = target.transform;
        Vector3 original = isLocal ? t.localPosition : t.position, from = Pick(args, "position", original);
        if (isLocal) t.localPosition = from; else t.position = from;
        args["position"] = original;
        Launch(target, args, "move", "to");
    }
    public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, CleanArgs(args), "scale", "to");
    public static void RotateTo(GameObject target, Hashtable args) => Launch(target, CleanArgs(args), "rotate", "to");

    static Hashtable CleanArgs(Hashtable args)
    {
        var clean = new Hashtable(args.Count);
        foreach (DictionaryEntry e in args)
            clean[e.Key.ToString().ToLowerInvariant()] = e.Value is int i ? (float)i : e.Value is double d ? (float)d : e.Value;
        return clean;
    }

    static void Launch(GameObject target, Hashtable args, string type, string method)
    {
        var tween = target.AddComponent<iTween>();
        tween.args = args; tween.type = type; tween.method = method;
        tween.time = args.Contains("time") ? (float)args["time"] : 1f;
        tween.delay = args.Contains("delay") ? (float)args["delay"] : 0f;
        tween.easeType = args.Contains("easetype") ? (args["easetype"] is string s ? (EaseType)Enum.Parse(typeof(EaseType), s, true) : (EaseType)args["easetype"]) : EaseType.easeOutExpo;
        tween.loopType = args.Contains("looptype") ? (args["looptype"] is string l ? (LoopType)Enum.Parse(typeof(LoopType), l, true) : (LoopType)args["looptype"]) : LoopType.none;
        tween.realTime = args.Contains("ignoretimescale") && (bool)args["ignoretimescale"];
        tween.local = args.Contains("islocal") && (bool)args["islocal"];
        tween.delayLeft = tween.delay;
    }

    static Vector3 Pick(Hashtable a, string key, Vector3 current)
    {
        if (a.Contains(key)) return a[key] is Transform t ? (key == "scale" ? t.localScale : key == "rotation" ? t.eulerAngles : t.position) : (Vector3)a[key];
        return new Vector3(a.Contains("x") ? (float)a["x"] : current.x, a.Contains("y") ? (float)a["y"] : current.y, a.Contains("z") ? (float)a["z"] : current.z);
    }

    float Delta => realTime ? Time.unscaledDeltaTime : Time.deltaTime;

    void Update()
    {
        if (args == null || isPaused) return;
        if (!started)
        {
            if (delayLeft > 0) { delayLeft -= Delta; if (delayLeft > 0) return; }
            TweenStart();
            if (!isRunning) return;
        }
        if (!isRunning) return;
        if (percentage < 1f)
        {
            Apply();
            CallBack("onupdate");
            runningTime += Delta;
            percentage = time > 0 ? runningTime / time : 1f;
        }
        else TweenComplete();
    }

    void TweenStart()
    {
        started = true;
        foreach (var other in GetComponents<iTween>())
            if (other != this && other.isRunning && other.type == type) other.Dispose();
        Generate();
        isRunning = true;
        CallBack("onstart");
    }

    void Generate()
    {
        var t = transform;
        switch (type)
        {
            case "move": v0 = local ? t.localPosition : t.position; v1 = Pick(args, "position", v0); break;
            case "scale": v0 = t.localScale; v1 = Pick(args, "scale", v0); break;
            case "rotate":
                v0 = local ? t.localEulerAngles : t.eulerAngles; v1 = Pick(args, "rotation", v0);
                for (int i = 0; i < 3; i++) v1[i] = v0[i] + Mathf.DeltaAngle(v0[i], v1[i]);
                break;
            case "color":
                var graphics = GetComponents<UnityEngine.UI.Graphic>();
                var renderer = GetComponent<Renderer>();
                string prop = args.Contains("namedcolorvalue") ? args["namedcolorvalue"].ToString() : "_Color";
                getColors = graphics.Select(g => (Func<Color>)(() => g.color)).ToArray();
                setColors = graphics.Select(g => (Action<Color>)(c => g.color = c)).ToArray();
                // This stub tweens only the one material reached through Renderer.material and
                // leaves any Light alone. iTween's ColorTo tweens every material on the Renderer
                // and also a Light's colour.
                if (renderer != null)
                {
                    getColors = getColors.Append(() => prop == "_Color" ? renderer.material.color : renderer.material.GetColor(prop)).ToArray();
                    setColors = setColors.Append(c => { if (prop == "_Color") renderer.material.color = c; else renderer.material.SetColor(prop, c); }).ToArray();
                }
                c0 = getColors.Select(g => g()).ToArray();
                c1 = c0.Select(c =>
                {
                    var to = args.Contains("color") ? (Color)args["color"] : c;
                    if (args.Contains("r")) to.r = (float)args["r"];
                    if (args.Contains("g")) to.g = (float)args["g"];
                    if (args.Contains("b")) to.b = (float)args["b"];
                    if (args.Contains("a")) to.a = (float)args["a"];
                    return to;
                }).ToArray();
                break;
        }
    }

    void Apply()
    {
        float e = Ease(easeType, Mathf.Clamp01(reverse ? 1 - percentage : percentage));
        var t = transform;
        switch (type)
        {
            case "move": var p = Vector3.LerpUnclamped(v0, v1, e); if (local) t.localPosition = p; else t.position = p; break;
            case "scale": t.localScale = Vector3.LerpUnclamped(v0, v1, e); break;
            case "rotate": var r = Vector3.LerpUnclamped(v0, v1, e); if (local) t.localEulerAngles = r; else t.eulerAngles = r; break;
            case "color": for (int i = 0; i < c0.Length; i++) setColors[i](Color.LerpUnclamped(c0[i], c1[i], e)); break;
        }
    }

    void TweenComplete()
    {
        percentage = 1f;
        Apply();
        if (loopType == LoopType.none) Dispose();
        else { if (loopType == LoopType.pingPong) reverse = !reverse; runningTime = percentage = 0; }
        CallBack("oncomplete");
    }

    void CallBack(string kind)
    {
        if (!args.Contains(kind) || args.Contains("ischild")) return;
        var target = args.Contains(kind + "target") ? (GameObject)args[kind + "target"] : gameObject;
        if (args[kind] is string name && target != null)
            target.SendMessage(name, args[kind + "params"], SendMessageOptions.DontRequireReceiver);
    }

    void Dispose() { isRunning = false; Destroy(this); }

    static float Ease(EaseType e, float t)
    {
        string n = e.ToString();
        if (e == EaseType.linear) return t;
        if (e == EaseType.spring) return (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
        if (e == EaseType.punch) return t == 0 || t == 1 ? 0 : Mathf.Pow(2, -10 * t) * Mathf.Sin(t * 2 * Mathf.PI / 0.3f);
        Func<float, float> f = n.EndsWith("Quad") ? x => x * x : n.EndsWith("Cubic") ? x => x * x * x : n.EndsWith("Quart") ? x => x * x * x * x
            : n.EndsWith("Quint") ? x => x * x * x * x * x : n.EndsWith("Sine") ? x => 1 - Mathf.Cos(x * Mathf.PI / 2)
            : n.EndsWith("Expo") ? x => x == 0 ? 0 : Mathf.Pow(2, 10 * (x - 1)) : n.EndsWith("Circ") ? x => 1 - Mathf.Sqrt(1 - x * x)
            : n.EndsWith("Back") ? x => x * x * (2.70158f * x - 1.70158f)
            : n.EndsWith("Elastic") ? x => x == 0 || x == 1 ? x : -Mathf.Pow(2, 10 * (x - 1)) * Mathf.Sin((x - 1.075f) * 2 * Mathf.PI / 0.3f)
            : x => 1 - BounceOut(1 - x);
        if (n.StartsWith("easeInOut")) return t < 0.5f ? f(2 * t) / 2 : 1 - f(2 - 2 * t) / 2;
        if (n.StartsWith("easeOut")) return 1 - f(1 - t);
        return f(t);
    }

    static float BounceOut(float t)
    {
        if (t < 1 / 2.75f) return 7.5625f * t * t;
        if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + .75f; }
        if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + .9375f; }
        t -= 2.625f / 2.75f; return 7.5625f * t * t + .984375f;
    }
}
