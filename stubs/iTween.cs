// Stand-in for the iTween tweening library and its iTweenPath component: MoveTo, RotateTo, ScaleTo
// and FadeTo advance with the engine's frames, linearly (the ease type is accepted and not applied).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class iTween
{
    /// <summary>
    /// Only two of iTween's ease types exist here.
    /// </summary>
    public enum EaseType
    {
        linear,
        easeInOutSine
    }

    private class Tween
    {
        public GameObject target;
        public string kind;
        public Dictionary<string, object> args;
        public float start, duration;
        public bool begun;
        public Vector3 from, to;
        public Vector3[] path;
    }

    private static readonly List<Tween> tweens = new List<Tween>();

    public static void MoveTo(GameObject target, Hashtable args) { Add(target, "move", args); }

    public static void RotateTo(GameObject target, Hashtable args) { Add(target, "rotate", args); }

    public static void ScaleTo(GameObject target, Hashtable args) { Add(target, "scale", args); }

    public static void FadeTo(GameObject target, Hashtable args) { Add(target, "fade", args); }

    /// <summary>Ends the object's tweens without their oncomplete.</summary>
    public static void Stop(GameObject target) { tweens.RemoveAll(t => t.target == target); }

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    private static void Add(GameObject target, string kind, Hashtable args)
    {
        var named = args.Keys.Cast<object>().ToDictionary(k => k.ToString().ToLowerInvariant(), k => args[k]);
        // Only delay, time, path, x, y, z, alpha, islocal and oncomplete are read. Other iTween
        // keys such as speed or easetype have no effect here.
        tweens.Add(new Tween
        {
            target = target,
            kind = kind,
            args = named,
            start = Time.time + Number(named, "delay", 0),
            duration = Number(named, "time", 1),
            path = named.ContainsKey("path") ? (Vector3[])named["path"] : null
        });
    }

    private static float Number(Dictionary<string, object> args, string key, float fallback)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
    }

    /// <summary>Called by the engine each frame; NaN ends every tween. An inactive object's tweens wait.</summary>
    internal static void Advance(float now)
    {
        if (float.IsNaN(now)) { tweens.Clear(); return; }
        foreach (var t in tweens.ToList())
        {
            if (!t.target) { tweens.Remove(t); continue; }
            if (now + 0.0001f < t.start || !t.target.activeInHierarchy) continue;
            if (!t.begun) Begin(t);
            float p = t.duration <= 0 ? 1 : Math.Min(1, (now - t.start) / t.duration);
            Apply(t, p);
            if (p < 1 || !tweens.Remove(t)) continue;
            if (t.args.ContainsKey("oncomplete")) t.target.SendMessage(t.args["oncomplete"].ToString());
        }
    }

    private static bool IsLocal(Tween t) { return t.args.ContainsKey("islocal") && (bool)t.args["islocal"]; }

    private static void Begin(Tween t)
    {
        t.begun = true;
        Transform tr = t.target.transform;
        if (t.kind == "move") t.from = IsLocal(t) ? tr.localPosition : tr.position;
        if (t.kind == "rotate") t.from = IsLocal(t) ? tr.localEulerAngles : tr.eulerAngles;
        if (t.kind == "scale") t.from = tr.localScale;
        if (t.kind == "fade") t.from = new Vector3(Renderers(t)[0].material.color.a, 0, 0);
        t.to = new Vector3(Number(t.args, "x", t.from.x), Number(t.args, "y", t.from.y), Number(t.args, "z", t.from.z));
        if (t.kind == "fade") t.to = new Vector3(Number(t.args, "alpha", t.from.x), 0, 0);
        if (t.kind == "rotate")
        {
            // Each named axis turns the shorter way round to its angle.
            t.from = new Vector3(t.to.x - Mathf.DeltaAngle(t.from.x, t.to.x), t.to.y - Mathf.DeltaAngle(t.from.y, t.to.y), t.to.z - Mathf.DeltaAngle(t.from.z, t.to.z));
        }
        if (t.path != null) t.path = new[] { tr.position }.Concat(t.path).ToArray();
    }

    private static Renderer[] Renderers(Tween t)
    {
        return t.target.transform.GetComponentsInChildren(typeof(Renderer)).Cast<Renderer>().ToArray();
    }

    private static void Apply(Tween t, float p)
    {
        Transform tr = t.target.transform;
        Vector3 v = t.path != null ? OnPath(t.path, p) : Vector3.Lerp(t.from, t.to, p);
        switch (t.kind)
        {
            case "move":
                if (IsLocal(t)) tr.localPosition = v; else tr.position = v;
                break;
            case "rotate":
                if (IsLocal(t)) tr.localEulerAngles = v; else tr.eulerAngles = v;
                break;
            case "scale":
                tr.localScale = v;
                break;
            case "fade":
                foreach (var r in Renderers(t)) r.material.color = new Color(r.material.color.r, r.material.color.g, r.material.color.b, v.x);
                break;
        }
    }

    /// <summary>The point at that fraction of the polyline's length.</summary>
    private static Vector3 OnPath(Vector3[] points, float p)
    {
        // Straight segments between the points are followed here, where iTween moves along a
        // curved spline through the path's points.
        float total = 0;
        for (int i = 1; i < points.Length; i++) total += (points[i] - points[i - 1]).magnitude;
        float left = p * total;
        for (int i = 1; i < points.Length; i++)
        {
            float length = (points[i] - points[i - 1]).magnitude;
            if (left <= length && length > 0) return Vector3.Lerp(points[i - 1], points[i], left / length);
            left -= length;
        }
        return points[points.Length - 1];
    }
}

/// <summary>A named path of world points, found by iTweenPath.GetPath.</summary>
public class iTweenPath : MonoBehaviour
{
    private static readonly Dictionary<string, iTweenPath> paths = new Dictionary<string, iTweenPath>();

    public string pathName = "";
    public List<Vector3> nodes = new List<Vector3>();

    void OnEnable() { paths[pathName] = this; }

    public static Vector3[] GetPath(string requestedName)
    {
        return paths.TryGetValue(requestedName, out iTweenPath path) && path ? path.nodes.ToArray() : null;
    }
}
