// Stand-in for the Unity player loop: the scene's objects, Awake/OnEnable/Start/Update order,
// frames on simulated time (FixedUpdate, Update, coroutines, LateUpdate, destroys), Invoke and
// scene loading through a table the host hands in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame moves simulated time by exactly this step, while Unity's frames last as long
        /// as they take.
        /// </summary>
        public const float FrameTime = 1f / 30f;

        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Behaviour> pendingStart = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<Scheduled> scheduled = new List<Scheduled>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static string pendingScene;
        static int lastLoadFrame;

        // Builds the root objects of a scene by name; the host hands in its scene table.
        public static Action<string> SceneBuilder;

        // Exceptions thrown by game code during a frame, as Unity logs them and goes on.
        public static readonly List<Exception> Errors = new List<Exception>();

        public static string LoadedScene { get; private set; }

        class Scheduled
        {
            public MonoBehaviour target;
            public string method;
            public float at;
            public float repeat;
        }

        // Forgets every object and timer: a fresh start for the host or a test.
        public static void Reset()
        {
            foreach (GameObject root in Roots()) DestroyNow(root);
            roots.Clear();
            pendingStart.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            scheduled.Clear();
            Errors.Clear();
            pendingScene = null;
            lastLoadFrame = 0;
            LoadedScene = null;
            Time.Reset();
            Input.Reset();
            Prefabs.Clear();
        }

        // As Unity's queue of asynchronous loads, they finish one after another in the order asked,
        // a frame each: the frame at which a load asked now is done.
        internal static int QueueLoad()
        {
            lastLoadFrame = Math.Max(lastLoadFrame, Time.frameCount) + 1;
            return lastLoadFrame;
        }

        internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }

        internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

        public static List<GameObject> Roots() { return new List<GameObject>(roots); }

        public static List<GameObject> AllSceneObjects()
        {
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject root in roots) AddTree(root, all);
            return all;
        }

        static void AddTree(GameObject go, List<GameObject> all)
        {
            if (go.destroyed) return;
            all.Add(go);
            foreach (Transform child in go.transform.Children()) AddTree(child.gameObject, all);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "." + name;
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
            {
                foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (candidate.Name == name && candidate.GetParameters().Length <= 1) { m = candidate; break; }
            }
            methods[key] = m;
            return m;
        }

        // Calls a message method by name if the component has one; a thrown exception is logged.
        public static bool Invoke(Component c, string name, object arg)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null) return false;
            ParameterInfo[] parameters = m.GetParameters();
            if (parameters.Length == 1 && arg is string && parameters[0].ParameterType != typeof(string) && parameters[0].ParameterType.IsPrimitive)
                arg = Convert.ChangeType(arg, parameters[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture);
            object[] args = parameters.Length == 0 ? null : new object[] { arg };
            try
            {
                object result = m.Invoke(c, args);
                if (result is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)result);
            }
            catch (TargetInvocationException e)
            {
                Fail(e.InnerException);
            }
            return true;
        }

        static void Fail(Exception e)
        {
            Errors.Add(e);
            Debug.LogException(e);
        }

        // Awake (once) then OnEnable for a component whose object is active in the hierarchy.
        internal static void Activate(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || c.destroyed) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Invoke(b, "Awake", null);
                if (!b.started && !pendingStart.Contains(b)) pendingStart.Add(b);
            }
            if (b.enabled && c.gameObject.activeInHierarchy) Invoke(b, "OnEnable", null);
        }

        internal static void HierarchyActiveChanged(GameObject go, bool active)
        {
            if (go.destroyed) return;
            if (active && !go.activeSelf) return;
            foreach (Component c in go.components.ToArray())
            {
                if (active) Activate(c);
                else if (c is Behaviour && ((Behaviour)c).awoken)
                {
                    StopCoroutines((Behaviour)c, null);
                    if (((Behaviour)c).enabled) Invoke(c, "OnDisable", null);
                }
            }
            foreach (Transform child in go.transform.Children())
                if (child.gameObject.activeSelf) HierarchyActiveChanged(child.gameObject, active);
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                // As in Unity, the whole tree is still there while its scripts hear OnDisable and
                // OnDestroy (a parent's OnDestroy may reach its children); it goes afterwards.
                List<Object> gone = new List<Object>();
                Release(go, gone);
                go.transform.DetachFromParent();
                foreach (Object o in gone) o.destroyed = true;
                return;
            }
            Component comp = obj as Component;
            if (comp != null)
            {
                DestroyComponent(comp, comp.gameObject.activeInHierarchy);
                comp.gameObject.components.Remove(comp);
                return;
            }
            obj.destroyed = true;
        }

        static void Release(GameObject go, List<Object> gone)
        {
            foreach (Transform child in go.transform.Children()) Release(child.gameObject, gone);
            bool wasActive = go.activeInHierarchy;
            foreach (Component c in go.components.ToArray()) ReleaseComponent(c, wasActive);
            gone.AddRange(go.components);
            gone.Add(go);
        }

        static void DestroyComponent(Component c, bool wasActive)
        {
            ReleaseComponent(c, wasActive);
            c.destroyed = true;
        }

        static void ReleaseComponent(Component c, bool wasActive)
        {
            Behaviour b = c as Behaviour;
            if (b != null)
            {
                StopCoroutines(b, null);
                CancelSchedule(b as MonoBehaviour, null);
                if (b.awoken && wasActive && b.enabled) Invoke(b, "OnDisable", null);
                if (b.awoken) Invoke(b, "OnDestroy", null);
                pendingStart.Remove(b);
            }
        }

        // Loads a scene at the end of the frame, as Unity's LoadLevel does.
        public static void LoadScene(string name) { pendingScene = name; }

        public static void LoadSceneNow(string name)
        {
            pendingScene = null;
            foreach (GameObject root in Roots())
                if (!root.keepOnLoad) DestroyNow(root);
            LoadedScene = name;
            if (SceneBuilder != null) SceneBuilder(name);
            // OnLevelWasLoaded always gets 0 as the level, where Unity passes the loaded scene's
            // build index.
            foreach (GameObject go in AllSceneObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                        if (c is Behaviour && ((Behaviour)c).enabled) Invoke(c, "OnLevelWasLoaded", 0);
        }

        // One frame of 1/30 s: Start for new components, FixedUpdate, Update, coroutines, Invoke
        // timers, LateUpdate, then the destroys that are due and a pending scene load.
        public static void Step()
        {
            Time.Advance(FrameTime);
            RunStarts();
            // FixedUpdate runs exactly once per frame here, while Unity runs it on its own fixed
            // step (0.02 s by default), zero or more times per frame.
            Broadcast("FixedUpdate");
            RunStarts();
            Broadcast("Update");
            RunCoroutines();
            RunScheduled();
            Broadcast("LateUpdate");
            RunDestroys();
            Input.EndFrame();
            if (pendingScene != null) LoadSceneNow(pendingScene);
        }

        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames; i++) Step();
        }

        static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                List<Behaviour> ready = pendingStart.FindAll(b => b.enabled && b.gameObject.activeInHierarchy && !b.destroyed);
                if (ready.Count == 0) return;
                foreach (Behaviour b in ready)
                {
                    pendingStart.Remove(b);
                    b.started = true;
                    Invoke(b, "Start", null);
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (GameObject go in AllSceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b != null && b.started && b.enabled && !b.destroyed && go.activeInHierarchy) Invoke(b, message, null);
                }
            }
        }

        static void RunDestroys()
        {
            List<KeyValuePair<Object, float>> due = destroyQueue.FindAll(p => p.Value <= Time.time + 0.0001f);
            foreach (var p in due)
            {
                destroyQueue.Remove(p);
                DestroyNow(p.Key);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co == null) return;
            co.done = true;
            coroutines.Remove(co);
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (co.owner == owner && co.stack.Count > 0 && co.stack.ToArray()[co.stack.Count - 1] == routine) StopCoroutine(co);
        }

        internal static void StopCoroutines(Behaviour owner, string method)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.owner != owner) continue;
                if (method != null && (co.stack.Count == 0 || !co.stack.ToArray()[co.stack.Count - 1].GetType().Name.Contains("<" + method + ">"))) continue;
                StopCoroutine(co);
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.owner.destroyed) { coroutines.Remove(co); continue; }
                if (co.startFrame == Time.frameCount || co.Waiting()) continue;
                Advance(co);
            }
        }

        // Runs a coroutine until its next yield; a yielded IEnumerator runs nested inside it.
        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0) { co.done = true; coroutines.Remove(co); return; }
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Fail(e);
                    co.done = true;
                    coroutines.Remove(co);
                    return;
                }
                if (!more) { co.stack.Pop(); co.wait = null; continue; }
                object y = top.Current;
                if (y is IEnumerator && !(y is CustomYieldInstruction)) { co.stack.Push((IEnumerator)y); continue; }
                co.wait = y;
                co.waitUntil = y is WaitForSeconds ? Time.time + ((WaitForSeconds)y).seconds - 0.0001f : 0f;
                return;
            }
        }

        internal static void Schedule(MonoBehaviour target, string method, float delay, float repeat)
        {
            scheduled.Add(new Scheduled { target = target, method = method, at = Time.time + delay, repeat = repeat });
        }

        internal static void CancelSchedule(MonoBehaviour target, string method)
        {
            scheduled.RemoveAll(s => s.target == target && (method == null || s.method == method));
        }

        internal static bool IsScheduled(MonoBehaviour target, string method)
        {
            return scheduled.Exists(s => s.target == target && s.method == method);
        }

        static void RunScheduled()
        {
            foreach (Scheduled s in scheduled.ToArray())
            {
                if (s.at > Time.time + 0.0001f || !scheduled.Contains(s)) continue;
                if (s.repeat > 0) s.at += s.repeat; else scheduled.Remove(s);
                if (!s.target.destroyed && s.target.gameObject.activeInHierarchy) Invoke(s.target, s.method, null);
            }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float waitUntil;
        internal bool done;
        // As in Unity, a coroutine started during a frame goes on from its first yield in a later
        // frame, not in the same frame's coroutine pass.
        internal readonly int startFrame = Time.frameCount;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            if (routine != null) stack.Push(routine);
        }

        internal bool Waiting()
        {
            if (wait is WaitForSeconds) return Time.time < waitUntil;
            if (wait is Coroutine) return !((Coroutine)wait).done;
            if (wait is CustomYieldInstruction) return ((CustomYieldInstruction)wait).keepWaiting;
            if (wait is AsyncOperation) return !((AsyncOperation)wait).isDone;
            // WaitForEndOfFrame, WaitForFixedUpdate and null all land here. Each resumes in the
            // next frame's coroutine pass after Update, whereas Unity resumes the first at the end
            // of the same frame and the second after FixedUpdate.
            return false;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Left at 0, an operation is done at once; only loads given a frame by QueueLoad wait.
        /// </summary>
        internal int readyFrame;
        public bool isDone { get { return Time.frameCount >= readyFrame; } }
        public float progress { get { return isDone ? 1f : 0f; } }
    }
}
