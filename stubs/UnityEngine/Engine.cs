// Stand-in for the Unity player loop, and the host's handle on it (Engine, not Unity's): frames of
// 0.02 s that run Start, FixedUpdate, Update, invokes, coroutines, tweens, OnGUI and destroys, in
// that order; the world's objects; and what the host does in place of a player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static readonly HashSet<string> keys = new HashSet<string>();
        internal static float[] click;
        /// <summary>
        /// Seeded with 1, and again by Reset, so every run draws the same values; Unity seeds its
        /// generator differently on each start.
        /// </summary>
        internal static System.Random random = new System.Random(1);
        internal static bool quit;
        internal static int sceneIndex;
        private static int frame;
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Tuple<MonoBehaviour, string, float>> invokes = new List<Tuple<MonoBehaviour, string, float>>();
        private static readonly List<Tuple<Object, float>> destroys = new List<Tuple<Object, float>>();
        private static readonly Dictionary<Tuple<Type, string>, MethodInfo> methods = new Dictionary<Tuple<Type, string>, MethodInfo>();
        private static string dataPath;

        internal static float Now { get { return (float)(frame * 0.02m); } }

        /// <summary>The folder of Application.persistentDataPath; a new one for each run unless set.</summary>
        public static string DataPath
        {
            get
            {
                if (dataPath == null) DataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-data-" + Guid.NewGuid().ToString("N"));
                return dataPath;
            }
            set { dataPath = value; System.IO.Directory.CreateDirectory(value); }
        }

        /// <summary>Application.systemLanguage; taken from the current culture while null.</summary>
        public static SystemLanguage? Language;

        public static void PressKey(string name) { keys.Add(name); }

        /// <summary>A click at a GUI point (from the top left) that the next frame's OnGUI sees.</summary>
        public static void Click(float x, float y) { click = new[] { x, y }; }

        /// <summary>Makes an object, built inactive so that nothing of it wakes, a prefab that
        /// Resources.Load finds at the path; it leaves the world, and its copies are active.</summary>
        public static void RegisterPrefab(string path, GameObject prefab)
        {
            objects.Remove(prefab);
            prefab.active = true;
            prefabs[path] = prefab;
        }

        public static void Frame()
        {
            frame++;
            foreach (var c in Live().Where(c => !c.started)) { c.started = true; Call(c, "Start"); }
            foreach (var c in Live()) Call(c, "FixedUpdate");
            foreach (var c in Live()) Call(c, "Update");
            foreach (var invoke in invokes.Where(i => i.Item3 <= Now + 0.0001f).ToList())
            {
                invokes.Remove(invoke);
                if (invoke.Item1) Call(invoke.Item1, invoke.Item2);
            }
            foreach (var co in coroutines.ToList())
            {
                if (!co.owner || !co.owner.gameObject.activeInHierarchy) co.done = true;
                else if (!co.done && co.Ready(frame)) Step(co);
            }
            coroutines.RemoveAll(co => co.done);
            iTween.Advance(Now);
            // OnGUI runs once per frame here; Unity calls it several times per frame, once for
            // each GUI event such as layout, repaint and input.
            foreach (var c in Live()) Call(c, "OnGUI");
            keys.Clear();
            click = null;
            foreach (var d in destroys.Where(d => d.Item2 <= Now + 0.0001f).ToList())
            {
                destroys.Remove(d);
                Kill(d.Item1);
            }
        }

        /// <summary>Frames until that much game time has passed or Application.Quit is called.</summary>
        public static void Run(float seconds)
        {
            float end = Now + seconds - 0.0001f;
            while (Now < end && !quit) Frame();
        }

        public static bool HasQuit { get { return quit; } }

        /// <summary>An empty world at time 0 in scene 0; saved PlayerPrefs stay.</summary>
        public static void Reset()
        {
            foreach (var o in objects.Where(o => o.transform.parent == null).ToList()) Kill(o);
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            prefabs.Clear();
            keys.Clear();
            iTween.Advance(float.NaN);
            click = null;
            frame = 0;
            sceneIndex = 0;
            quit = false;
            random = new System.Random(1);
        }

        private static List<Component> Live()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.ToList()).Where(IsEnabled).ToList();
        }

        internal static bool IsEnabled(Component c)
        {
            return c.awoken && !c.destroyed && (!(c is Behaviour) || ((Behaviour)c).enabled) && !IsDying(c);
        }

        private static bool IsDying(Component c)
        {
            return destroys.Any(d => d.Item2 <= Now + 0.0001f && (d.Item1 == c || d.Item1 == c.owner));
        }

        internal static void Activate(GameObject root)
        {
            var tree = new List<Component>();
            root.CollectAll(tree);
            foreach (var c in tree.Where(c => c.owner.activeInHierarchy)) Activate(c);
        }

        internal static void Activate(Component c)
        {
            if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
            if (IsEnabled(c)) Call(c, "OnEnable");
        }

        /// <summary>Calls a method with no parameters by name, whatever its access; an exception is
        /// logged, as Unity does, and the frame goes on.</summary>
        internal static void Call(Component target, string name)
        {
            MethodInfo method = FindMethod(target.GetType(), name);
            if (method == null || target.destroyed) return;
            try
            {
                // The return value is dropped here, so a message method that returns IEnumerator,
                // such as a coroutine Start, runs none of its body; Unity starts such a method as
                // a coroutine.
                method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log("Exception in " + target.GetType().Name + "." + name + ": " + e.InnerException);
            }
        }

        private static MethodInfo FindMethod(Type type, string name)
        {
            var key = Tuple.Create(type, name);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            }
            return methods[key] = found;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            Step(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        private static void Step(Coroutine co)
        {
            co.steppedFrame = frame;
            if (!co.routine.MoveNext()) { co.done = true; return; }
            object wait = co.routine.Current;
            if (wait is IEnumerator nested) wait = StartCoroutine(co.owner, nested);
            co.wait = wait;
            co.resumeAt = wait is WaitForSeconds w ? Now + w.seconds : 0;
        }

        internal static void Invoke(MonoBehaviour owner, string name, float seconds)
        {
            invokes.Add(Tuple.Create(owner, name, Now + seconds));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string name)
        {
            return invokes.Any(i => ReferenceEquals(i.Item1, owner) && i.Item2 == name);
        }

        internal static void DestroyLater(Object obj, float seconds)
        {
            if (obj) destroys.Add(Tuple.Create(obj, Now + seconds));
        }

        /// <summary>OnDisable and OnDestroy, then the object (or component) is gone.</summary>
        internal static void Kill(Object obj)
        {
            if (!obj) return;
            var tree = new List<Component>();
            GameObject go = obj as GameObject;
            bool whole = go is object;
            if (whole) go.CollectAll(tree); else tree.Add((Component)obj);
            foreach (var c in tree.Where(c => c.awoken))
            {
                if (c.owner.activeInHierarchy && IsEnabled(c)) Call(c, "OnDisable");
                Call(c, "OnDestroy");
            }
            foreach (var c in tree)
            {
                c.destroyed = true;
                if (!whole) c.owner.components.Remove(c);
                else { c.owner.destroyed = true; objects.Remove(c.owner); }
            }
            if (whole && go.transform.parent is object) go.transform.parent.children.Remove(go.transform);
        }

        internal static void LoadScene(int index)
        {
            foreach (var o in objects.Where(o => o.transform.parent == null && !o.kept).ToList()) Kill(o);
            sceneIndex = index;
            SceneManager.RaiseSceneLoaded(new Scene(index));
        }

        /// <summary>Copies an object with its children and its components' public and serialized
        /// fields; references inside the copied tree point at the copies. Nothing is woken yet.</summary>
        internal static GameObject Clone(GameObject original, Dictionary<Object, Object> map)
        {
            bool top = map == null;
            map = map ?? new Dictionary<Object, Object>();
            var copy = new GameObject(original.name + (top ? "(Clone)" : "")) { layer = original.layer };
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            if (!original.activeSelf) copy.SetActive(false);
            foreach (var c in original.components.Where(c => !(c is Transform)))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.owner = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in original.transform.children) Clone(child.gameObject, map).transform.SetParent(copy.transform, false);
            if (!top) return copy;
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Every public field is copied, including ones marked NonSerialized or of
                        // types Unity cannot serialize, which Unity's Instantiate does not copy. A
                        // list or array is shared with the original rather than duplicated.
                        if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                        object value = f.GetValue(pair.Key);
                        f.SetValue(pair.Value, value is Object o && map.ContainsKey(o) ? map[o] : value);
                    }
                }
            }
            return copy;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal float resumeAt;
        internal int steppedFrame;
        internal bool done;

        /// <summary>null and WaitForEndOfFrame resume the next frame, WaitForSeconds once its time has
        /// passed, a Coroutine once it has ended.</summary>
        internal bool Ready(int frame)
        {
            if (steppedFrame == frame) return false;
            if (wait is WaitForSeconds) return Engine.Now + 0.0001f >= resumeAt;
            if (wait is Coroutine co) return co.done;
            // WaitForEndOfFrame also ends up here, so it resumes at the next frame's coroutine
            // step, whereas Unity resumes it at the end of the same frame, after rendering.
            return true;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// Game time advances by exactly 0.02 s per Engine.Frame, however long the frame really takes,
    /// so after 50 frames time is 1. Unity measures time and deltaTime from the real clock.
    /// </summary>
    public static class Time
    {
        public static float time { get { return Engine.Now; } }
        public static float deltaTime { get { return 0.02f; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
    }

    public static class Input
    {
        /// <summary>True in the frame after the host pressed the key.</summary>
        public static bool GetKey(string name) { return Engine.keys.Contains(name); }
    }

    public static class Random
    {
        public static float value { get { return (float)Engine.random.NextDouble(); } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is dropped, so nothing is added; Unity adds the required component when this
        /// one is added.
        /// </summary>
        public RequireComponent(Type type) { }
    }
}
