// Stand-in for Unity's player loop: lifecycle messages, coroutines, Invoke, destroys and the simulated clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; internal set; } = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal IEnumerator root;
        internal object waiting;
        internal float waitUntil;
        internal bool done;
    }

    public static class Time
    {
        /// <summary>
        /// The clock advances by this fixed step each frame, so deltaTime and unscaledDeltaTime
        /// here always equal 1/30 s, whereas Unity measures each real frame's length.
        /// </summary>
        public const float FrameTime = 1f / 30f;
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = FrameTime;
        public static float unscaledDeltaTime => FrameTime;
        /// <summary>
        /// This returns the simulated game time, unlike Unity, which gives the real wall-clock
        /// seconds elapsed since the player started.
        /// </summary>
        public static float realtimeSinceStartup => time;
        public static int frameCount { get; internal set; }
    }

    /// <summary>The frame loop: which behaviours live, which started, and what runs each frame.</summary>
    public static class Loop
    {
        internal static readonly List<GameObject> Roots = new List<GameObject>();
        internal static bool buildingAsset;
        static readonly List<Behaviour> live = new List<Behaviour>();
        static readonly HashSet<Behaviour> awoken = new HashSet<Behaviour>();
        static readonly HashSet<Behaviour> started = new HashSet<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour mb, string method, float at, float repeat)> invokes = new List<(MonoBehaviour, string, float, float)>();
        static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        static readonly List<Action> nextFrame = new List<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo Method(Type t, string name)
        {
            if (!methods.TryGetValue((t, name), out var m))
            {
                for (var tt = t; tt != null && m == null && tt != typeof(MonoBehaviour); tt = tt.BaseType)
                    m = tt.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(t, name)] = m;
            }
            return m;
        }

        internal static void Send(Behaviour b, string message)
        {
            var m = Method(b.GetType(), message);
            if (m == null) return;
            try
            {
                var r = m.Invoke(b, null);
                if (r is IEnumerator e && b is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        /// <summary>Runs an action on the next frame (native callbacks arrive this way).</summary>
        public static void Post(Action a) { lock (nextFrame) nextFrame.Add(a); }

        internal static void Added(Behaviour b)
        {
            live.Add(b);
            if (b.gameObject.activeInHierarchy) Wake(b);
        }

        static void Wake(Behaviour b)
        {
            if (!(b is MonoBehaviour)) { awoken.Add(b); return; }
            if (awoken.Add(b)) Send(b, "Awake");
            if (b.enabled && b.gameObject.activeInHierarchy && !b.destroyed) Send(b, "OnEnable");
        }

        internal static void MarkScene(GameObject g)
        {
            foreach (var t in g.GetComponentsInChildren<Transform>(true)) t.gameObject.isAsset = false;
        }

        internal static void ActiveChanged(GameObject g, bool now)
        {
            foreach (var t in g.GetComponentsInChildren<Transform>(true))
            {
                var go = t.gameObject;
                if (go != g && !go.activeSelf) continue;
                if (go != g && !IsUnderActive(go, g)) continue;
                foreach (var c in go.components.ToArray())
                {
                    if (!(c is Behaviour b) || b.destroyed) continue;
                    if (now) Wake(b);
                    else if (b.enabled && awoken.Contains(b))
                    {
                        Send(b, "OnDisable");
                        if (b is MonoBehaviour mb) StopAll(mb);
                    }
                }
            }
        }

        static bool IsUnderActive(GameObject go, GameObject top)
        {
            for (var t = go.transform; t != null && t.gameObject != top; t = t.parent) if (!t.gameObject.activeSelf) return false;
            return true;
        }

        internal static void EnabledChanged(Behaviour b, bool value)
        {
            if (value) Wake(b);
            else if (awoken.Contains(b)) Send(b, "OnDisable");
        }

        internal static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null)) return;
            destroys.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject g)
            {
                if (g.activeInHierarchy) ActiveChanged(g, false);
                foreach (var t in g.GetComponentsInChildren<Transform>(true).Reverse())
                    foreach (var c in t.gameObject.components.ToArray()) Kill(c);
                foreach (var t in g.GetComponentsInChildren<Transform>(true)) t.gameObject.destroyed = true;
                if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
                Roots.Remove(g);
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy && awoken.Contains(b)) Send(b, "OnDisable");
                Kill(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Kill(Component c)
        {
            if (c.destroyed) return;
            if (c is Behaviour b)
            {
                if (awoken.Contains(b)) Send(b, "OnDestroy");
                if (b is MonoBehaviour mb) StopAll(mb);
                live.Remove(b); awoken.Remove(b); started.Remove(b);
            }
            c.destroyed = true;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            var co = new Coroutine { owner = owner, root = routine };
            co.stack.Push(routine);
            if (!owner.gameObject.activeInHierarchy) { Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!"); co.done = true; return co; }
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine co, IEnumerator e, string method = null)
        {
            foreach (var c in coroutines.ToArray())
                if (c.owner == owner && (c == co || (e != null && c.root == e) || (method != null && c.root.GetType().Name.Contains("<" + method + ">"))))
                { c.done = true; coroutines.Remove(c); }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var c in coroutines.ToArray()) if (ReferenceEquals(c.owner, owner)) { c.done = true; coroutines.Remove(c); }
            invokes.RemoveAll(i => ReferenceEquals(i.mb, owner));
        }

        static bool Ready(Coroutine co)
        {
            switch (co.waiting)
            {
                case null: return true;
                case WaitForSeconds _: return Time.time >= co.waitUntil - 1e-4f;
                case Coroutine c: return c.done;
                case AsyncOperation a: return a.isDone;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                default: return true;
            }
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); co.done = true; coroutines.Remove(co); return; }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; coroutines.Remove(co); return; }
                    continue;
                }
                var cur = top.Current;
                co.waiting = cur;
                if (cur is WaitForSeconds w) co.waitUntil = Time.time + w.seconds;
                if (cur is IEnumerator inner && !(cur is CustomYieldInstruction)) { co.stack.Push(inner); co.waiting = null; continue; }
                if (cur is Coroutine c && c.done) continue;
                if (cur is AsyncOperation a && a.isDone) { co.waiting = null; return; }
                return;
            }
        }

        // ---- Invoke ----
        internal static void Invoke(MonoBehaviour mb, string m, float t, float repeat) => invokes.Add((mb, m, Time.time + t, repeat));
        internal static void CancelInvoke(MonoBehaviour mb, string m) => invokes.RemoveAll(i => ReferenceEquals(i.mb, mb) && (m == null || i.method == m));
        internal static bool IsInvoking(MonoBehaviour mb, string m) => invokes.Any(i => ReferenceEquals(i.mb, mb) && i.method == m);

        // ---- the frame ----
        static bool Runs(Behaviour b) => !b.destroyed && b.enabled && b.gameObject != null && b.gameObject.activeInHierarchy;

        /// <summary>Runs one frame: Start, Update, coroutines, Invokes, LateUpdate, tweens, then destroys.</summary>
        public static void RunFrame()
        {
            Time.frameCount++;
            Time.deltaTime = Time.FrameTime;
            Time.time = (float)(Time.frameCount / 30.0);
            Action[] posted;
            lock (nextFrame) { posted = nextFrame.ToArray(); nextFrame.Clear(); }
            foreach (var a in posted) Safe(a);
            foreach (var b in live.ToArray())
                if (Runs(b) && started.Add(b)) Send(b, "Start");
            foreach (var b in live.ToArray())
                if (Runs(b) && started.Contains(b)) Send(b, "Update");
            Safe(() => DG.Tweening.DOTween.ManualUpdate(Time.deltaTime, Time.unscaledDeltaTime));
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; coroutines.Remove(co); continue; }
                if (Ready(co)) { co.waiting = null; Step(co); }
            }
            foreach (var inv in invokes.ToArray())
            {
                if (inv.at > Time.time + 1e-4f || !invokes.Contains(inv)) continue;
                invokes.Remove(inv);
                if (inv.mb.destroyed) continue;
                if (inv.repeat > 0) invokes.Add((inv.mb, inv.method, inv.at + inv.repeat, inv.repeat));
                var m = inv.mb.GetType().GetMethod(inv.method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                Safe(() => m?.Invoke(inv.mb, null));
            }
            foreach (var b in live.ToArray())
                if (Runs(b) && started.Contains(b)) Send(b, "LateUpdate");
            foreach (var d in destroys.ToArray())
                if (d.at <= Time.time + 1e-4f) { destroys.Remove(d); DestroyNow(d.obj); }
        }

        static void Safe(Action a)
        {
            try { a(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (Exception e) { Debug.LogException(e); }
        }

        public static void RunSeconds(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / Time.FrameTime));
            for (int i = 0; i < frames; i++) RunFrame();
        }

        // ---- paths ----
        internal static Transform FindChild(Transform t, string path)
        {
            foreach (var part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var c in t.children) if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        /// <summary>The first object (depth-first) whose path ends with the given names.</summary>
        internal static Transform FindByPath(Transform root, string path, bool activeOnly)
        {
            // A leading slash is trimmed here, so "/A/B" matches an A/B pair at any depth, unlike
            // Unity's GameObject.Find, where a leading slash means the path starts at a top-level
            // object.
            var parts = path.Trim('/').Split('/');
            Transform Walk(Transform t)
            {
                if (activeOnly && !t.gameObject.activeSelf) return null;
                if (Matches(t, parts)) return t;
                foreach (var c in t.children.ToArray()) { var f = Walk(c); if (f != null) return f; }
                return null;
            }
            return Walk(root);
        }

        static bool Matches(Transform t, string[] parts)
        {
            for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
                if (t == null || t.name != parts[i]) return false;
            return true;
        }

        public static GameObject FindActive(string path)
        {
            foreach (var root in Roots.ToArray())
            {
                var f = FindByPath(root.transform, path, true);
                if (f != null) return f.gameObject;
            }
            return null;
        }
    }
}
