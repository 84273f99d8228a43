// Stand-in for the Unity engine: the player loop. Unity drives frames itself; here the start
// program and the tests call EngineLoop.RunFrames / RunUntil / RunUntilQuit. One frame: posted
// actions, pending scene loads, pending Starts, FixedUpdate, Update, coroutine resumption, due
// Invokes, LateUpdate, WaitForEndOfFrame resumptions, deferred destroys; then the clock advances
// by FrameStep (scaled by Time.timeScale). Engine messages are found by reflection on the runtime
// type (private and inherited ones included) and cached per type.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>Unscaled length of one simulated frame in seconds (default 1/30).</summary>
        public static float FrameStep = 1f / 30f;
        /// <summary>Real milliseconds to sleep after each frame (0: run as fast as possible).</summary>
        public static int FrameSleepMs = 0;
        /// <summary>Exceptions the engine caught in messages, coroutines, Invokes and posted actions (they are also logged).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        /// <summary>Called at the start and at the end of every frame (e.g. to clear one-frame input).</summary>
        public static event Action FrameStarting;
        public static event Action FrameEnded;

        internal static double s_time, s_unscaledTime, s_levelLoadTime;
        internal static int s_frameCount;
        static bool s_quit, s_quitSent, s_inFrame;

        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        static readonly List<MonoBehaviour> s_pendingStarts = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, double>> s_destroyQueue = new List<KeyValuePair<Object, double>>();
        static readonly List<KeyValuePair<string, AsyncOperation>> s_pendingLoads = new List<KeyValuePair<string, AsyncOperation>>();
        static readonly ConcurrentQueue<Action> s_posted = new ConcurrentQueue<Action>();
        static readonly Dictionary<string, MethodInfo> s_messageCache = new Dictionary<string, MethodInfo>();
        static readonly Dictionary<string, MethodInfo[]> s_byNameCache = new Dictionary<string, MethodInfo[]>();

        sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public string name;
            public double due;
            public float repeat;
            public bool cancelled;
        }

        // ---- public entry points -------------------------------------------------------------

        public static bool QuitRequested { get { return s_quit; } }
        public static bool InFrame { get { return s_inFrame; } }
        public static int FrameCount { get { return s_frameCount; } }

        /// <summary>Queues work from any thread; it runs on the loop's thread at the start of the next frame.</summary>
        public static void Post(Action action)
        {
            if (action != null) s_posted.Enqueue(action);
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++) RunFrame();
        }

        /// <summary>Runs frames until Application.Quit was called or maxFrames ran; returns the frames run.</summary>
        public static int RunUntilQuit(int maxFrames)
        {
            int n = 0;
            while (!s_quit && n < maxFrames) { RunFrame(); n++; }
            return n;
        }

        /// <summary>Runs frames until cond() is true (checked before each frame); false when maxFrames ran out.</summary>
        public static bool RunUntil(Func<bool> cond, int maxFrames)
        {
            for (int n = 0; n < maxFrames; n++)
            {
                if (cond()) return true;
                RunFrame();
            }
            return cond();
        }

        public static void RunFrame()
        {
            if (s_inFrame) throw new InvalidOperationException("EngineLoop.RunFrame called from inside a frame");
            s_inFrame = true;
            try
            {
                Action a = FrameStarting;
                if (a != null) Guard(a, "FrameStarting");
                Action posted;
                while (s_posted.TryDequeue(out posted)) Guard(posted, "posted action");
                ProcessLoads();
                RunStarts();
                // Sent exactly once per frame, right before Update, unlike Unity, which runs
                // FixedUpdate on its fixed timestep zero or more times per frame.
                CallAll("FixedUpdate");
                CallAll("Update");
                ResumeCoroutines(false);
                ProcessInvokes();
                CallAll("LateUpdate");
                ResumeCoroutines(true);
                ProcessDestroys();
                // Unlike a built player, which exits after Application.Quit, the stub only sends
                // OnApplicationQuit once and keeps running frames; no object is destroyed, and
                // only RunUntilQuit stops on the flag.
                if (s_quit && !s_quitSent)
                {
                    s_quitSent = true;
                    SendApplicationQuit();
                }
                a = FrameEnded;
                if (a != null) Guard(a, "FrameEnded");
            }
            finally
            {
                s_frameCount++;
                s_time += FrameStep * Time.timeScale;
                s_unscaledTime += FrameStep;
                s_inFrame = false;
            }
            if (FrameSleepMs > 0) Thread.Sleep(FrameSleepMs);
        }

        /// <summary>For tests: destroys every object (with OnDisable/OnDestroy), clears all queues,
        /// sets the clock and frame count to 0, timeScale to 1, clears the quit flag, Exceptions,
        /// Application.OpenedURLs, loadedLevelName and Application.SceneLoaded. FrameStep,
        /// FrameSleepMs and the Application settings stay.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_objects.ToArray())
                if (!go.m_destroyed && ReferenceEquals(go.transform.m_parent, null))
                {
                    try { DestroyNow(go); } catch (Exception e) { ReportException(e, "Reset"); }
                }
            s_objects.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_pendingStarts.Clear();
            s_destroyQueue.Clear();
            s_pendingLoads.Clear();
            Action ignored;
            while (s_posted.TryDequeue(out ignored)) { }
            Time.timeScale = 1f;
            s_time = s_unscaledTime = s_levelLoadTime = 0;
            s_frameCount = 0;
            s_quit = s_quitSent = false;
            s_inFrame = false;
            Exceptions.Clear();
            Application.ResetRunState();
            Application.SceneLoaded = null;
        }

        /// <summary>Sends OnApplicationPause(paused) to every script on an active object.</summary>
        public static void SendApplicationPause(bool paused) { SendToAll("OnApplicationPause", typeof(bool), paused); }

        /// <summary>Sends OnApplicationQuit to every script on an active object (the loop does it once after Application.Quit).</summary>
        public static void SendApplicationQuit() { SendToAll("OnApplicationQuit", null, null); }

        /// <summary>Makes go a prefab asset, as Resources.Load would return: it and its children are
        /// never active (no Awake, Update, Find, FindObjectOfType) and survive scene loads;
        /// Instantiate makes live copies. Call it before adding components.</summary>
        public static GameObject MarkAsPrefab(GameObject go)
        {
            go.m_isPrefab = true;
            RefreshTree(go);
            return go;
        }

        // ---- registry ------------------------------------------------------------------------

        internal static void Register(GameObject go) { s_objects.Add(go); }

        internal static GameObject[] AllObjects() { return s_objects.ToArray(); }

        internal static void RequestQuit() { s_quit = true; }

        internal static void RemoveRef<T>(List<T> list, T item) where T : class
        {
            int i = IndexOfRef(list, item);
            if (i >= 0) list.RemoveAt(i);
        }

        internal static int IndexOfRef<T>(List<T> list, T item) where T : class
        {
            for (int i = 0; i < list.Count; i++)
                if (ReferenceEquals(list[i], item)) return i;
            return -1;
        }

        // ---- messages ------------------------------------------------------------------------

        static bool IsEngineBase(Type t)
        {
            return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(object);
        }

        static MethodInfo FindMessage(Type type, string name, Type arg)
        {
            string key = type.AssemblyQualifiedName + "|" + name + "|" + (arg == null ? "" : arg.Name);
            MethodInfo m;
            if (s_messageCache.TryGetValue(key, out m)) return m;
            Type[] sig = arg == null ? Type.EmptyTypes : new Type[] { arg };
            for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
            {
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, sig, null);
                if (m != null) break;
            }
            s_messageCache[key] = m;
            return m;
        }

        /// <summary>Sends an engine message; a Start returning IEnumerator runs as a coroutine.</summary>
        static object Send(MonoBehaviour mb, string name, Type argType = null, object arg = null)
        {
            MethodInfo m = FindMessage(mb.GetType(), name, argType);
            if (m == null) return null;
            try
            {
                return m.Invoke(mb, argType == null ? null : new object[] { arg });
            }
            catch (Exception e)
            {
                ReportException(e, name + " of " + mb.GetType().Name);
                return null;
            }
        }

        static MethodInfo[] FindByName(Type type, string name)
        {
            string key = type.AssemblyQualifiedName + "|" + name;
            MethodInfo[] r;
            if (s_byNameCache.TryGetValue(key, out r)) return r;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 && !m.IsAbstract) list.Add(m);
            r = list.ToArray();
            s_byNameCache[key] = r;
            return r;
        }

        /// <summary>Calls a method by name on the runtime type (0 parameters, or 1 taking value).
        /// Returns false when there is no such method.</summary>
        internal static bool TryCallByName(MonoBehaviour mb, string name, object value, out object result)
        {
            result = null;
            MethodInfo zero = null, one = null;
            foreach (MethodInfo m in FindByName(mb.GetType(), name))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0) { if (zero == null) zero = m; }
                else if (one == null && (value == null ? !ps[0].ParameterType.IsValueType || Nullable.GetUnderlyingType(ps[0].ParameterType) != null
                                                       : ps[0].ParameterType.IsInstanceOfType(value))) one = m;
            }
            MethodInfo pick = value != null ? (one ?? zero) : (zero ?? one);
            if (pick == null) return false;
            try
            {
                result = pick.Invoke(mb, pick.GetParameters().Length == 0 ? null : new object[] { value });
            }
            catch (Exception e)
            {
                ReportException(e, name + " of " + mb.GetType().Name);
            }
            return true;
        }

        /// <summary>SendMessage / StartCoroutine(string): calls by name; with startCoroutine an IEnumerator result runs as a coroutine.</summary>
        internal static object CallByName(MonoBehaviour mb, string name, object value, bool startCoroutine = true)
        {
            object r;
            if (!TryCallByName(mb, name, value, out r)) return null;
            IEnumerator e = r as IEnumerator;
            if (startCoroutine && e != null && mb.m_gameObject.activeInHierarchy) mb.StartCoroutine(e);
            return r;
        }

        static void SendToAll(string name, Type argType, object arg)
        {
            foreach (GameObject go in s_objects.ToArray())
            {
                if (!go.IsNativeAlive || !go.activeInHierarchy) continue;
                foreach (Component c in go.m_components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && mb.IsNativeAlive) Send(mb, name, argType, arg);
                }
            }
        }

        /// <summary>
        /// Scripts are called in the order their objects were registered, then in component order;
        /// Unity's Script Execution Order settings have no counterpart here.
        /// </summary>
        static void CallAll(string name)
        {
            List<MonoBehaviour> targets = new List<MonoBehaviour>();
            foreach (GameObject go in s_objects.ToArray())
            {
                if (!go.IsNativeAlive || !go.activeInHierarchy) continue;
                foreach (Component c in go.m_components)
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && mb.m_enabledState && mb.m_started && FindMessage(mb.GetType(), name, null) != null) targets.Add(mb);
                }
            }
            foreach (MonoBehaviour mb in targets)
                if (mb.m_enabledState && !mb.m_destroyed) Send(mb, name);
        }

        internal static void ReportException(Exception e, string where)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            lock (Exceptions) Exceptions.Add(e);
            // Unity logs an uncaught script exception as an exception entry; this stub logs it as
            // an error whose text carries the place, the exception type, the message and the stack
            // trace.
            Debug.LogError(where + ": " + e.GetType().FullName + ": " + e.Message + "\n" + e.StackTrace);
        }

        static void Guard(Action a, string where)
        {
            try { a(); } catch (Exception e) { ReportException(e, where); }
        }

        // ---- lifecycle -----------------------------------------------------------------------

        /// <summary>Brings one component's state in line with its object's activity: Awake on the
        /// first activation, OnEnable/OnDisable on change (Start is then queued), coroutines stop
        /// when the object is inactive.</summary>
        internal static void RefreshComponent(Component c, bool goActive)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || !mb.IsNativeAlive || mb.m_destroying) return;
            if (goActive && !mb.m_awoken)
            {
                mb.m_awoken = true;
                Send(mb, "Awake");
                if (!mb.IsNativeAlive || mb.m_destroying) return;
                goActive = mb.m_gameObject.activeInHierarchy;
            }
            bool want = goActive && mb.m_enabled;
            if (want && !mb.m_enabledState)
            {
                mb.m_enabledState = true;
                if (!mb.m_started && !mb.m_startQueued)
                {
                    mb.m_startQueued = true;
                    s_pendingStarts.Add(mb);
                }
                Send(mb, "OnEnable");
            }
            else if (!want && mb.m_enabledState)
            {
                mb.m_enabledState = false;
                Send(mb, "OnDisable");
            }
            if (!goActive) KillCoroutines(mb);
        }

        internal static void RefreshTree(GameObject go)
        {
            if (go.m_destroyed) return;
            foreach (Component c in go.m_components.ToArray())
                RefreshComponent(c, go.activeInHierarchy);
            foreach (Transform child in go.transform.m_children.ToArray())
                RefreshTree(child.m_gameObject);
        }

        static void RunStarts()
        {
            for (int guard = 0; s_pendingStarts.Count > 0 && guard < 1000; guard++)
            {
                MonoBehaviour[] batch = s_pendingStarts.ToArray();
                s_pendingStarts.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    mb.m_startQueued = false;
                    if (!mb.IsNativeAlive || mb.m_started || !mb.m_enabledState) continue;
                    mb.m_started = true;
                    IEnumerator e = Send(mb, "Start") as IEnumerator;
                    if (e != null && mb.IsNativeAlive && mb.m_gameObject.activeInHierarchy) StartCoroutine(mb, e, null);
                }
            }
        }

        // ---- coroutines ----------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine co = new Coroutine(owner, routine, methodName);
            s_coroutines.Add(co);
            co.Step();
            return co;
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            Coroutine[] snapshot = s_coroutines.ToArray();
            foreach (Coroutine co in snapshot)
            {
                if (co.m_done) continue;
                if (co.m_owner.m_destroyed) { co.m_done = true; continue; }
                bool ready = endOfFrame ? co.m_wait == Coroutine.Wait.EndOfFrame : co.Ready(s_frameCount, s_time);
                if (ready) co.Step();
            }
            s_coroutines.RemoveAll(c => c.m_done);
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName, IEnumerator routine, Coroutine handle)
        {
            foreach (Coroutine co in s_coroutines)
            {
                if (!ReferenceEquals(co.m_owner, owner) || co.m_done) continue;
                if (methodName != null) { if (co.m_methodName == methodName) co.m_done = true; }
                else if (routine != null) { if (ReferenceEquals(co.m_routine, routine)) co.m_done = true; }
                else if (handle != null) { if (ReferenceEquals(co, handle)) co.m_done = true; }
                else co.m_done = true;
            }
        }

        static void KillCoroutines(MonoBehaviour owner) { StopCoroutines(owner, null, null, null); }

        // ---- invoke --------------------------------------------------------------------------

        internal static void AddInvoke(MonoBehaviour owner, string name, float delay, float repeat)
        {
            s_invokes.Add(new InvokeEntry { owner = owner, name = name, due = s_time + Math.Max(0f, delay), repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string name)
        {
            foreach (InvokeEntry e in s_invokes)
                if (ReferenceEquals(e.owner, owner) && (name == null || e.name == name)) e.cancelled = true;
        }

        internal static bool IsInvoking(MonoBehaviour owner, string name)
        {
            foreach (InvokeEntry e in s_invokes)
                if (!e.cancelled && ReferenceEquals(e.owner, owner) && (name == null || e.name == name)) return true;
            return false;
        }

        static void ProcessInvokes()
        {
            foreach (InvokeEntry e in s_invokes.ToArray())
            {
                if (e.cancelled || e.owner.m_destroyed) { e.cancelled = true; continue; }
                if (e.due > s_time + 1e-6) continue;
                if (e.repeat > 0f) e.due += e.repeat; else e.cancelled = true;
                object ignored;
                if (!TryCallByName(e.owner, e.name, null, out ignored))
                {
                    Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.name + " couldn't be called.");
                    e.cancelled = true;
                }
            }
            s_invokes.RemoveAll(e => e.cancelled);
        }

        // ---- destroy -------------------------------------------------------------------------

        internal static void QueueDestroy(Object obj, float delay)
        {
            s_destroyQueue.Add(new KeyValuePair<Object, double>(obj, delay > 0f ? s_time + delay : double.MinValue));
        }

        static void ProcessDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                List<Object> due = new List<Object>();
                for (int i = 0; i < s_destroyQueue.Count; i++)
                    if (s_destroyQueue[i].Value <= s_time + 1e-6) { due.Add(s_destroyQueue[i].Key); s_destroyQueue.RemoveAt(i); i--; }
                if (due.Count == 0) return;
                foreach (Object o in due)
                {
                    try { DestroyNow(o); } catch (Exception e) { ReportException(e, "Destroy"); }
                }
            }
        }

        /// <summary>Destroys at once: OnDisable then OnDestroy (on a GameObject, for the whole subtree),
        /// then the object is detached, its coroutines and Invokes end and it compares equal to null.</summary>
        internal static void DestroyNow(Object o)
        {
            if (o.m_destroyed || o.m_destroying) return;
            GameObject go = o as GameObject;
            Component comp = o as Component;
            if (go != null)
            {
                List<GameObject> tree = new List<GameObject>();
                CollectTree(go, tree);
                foreach (GameObject g in tree)
                {
                    g.m_destroying = true;
                    foreach (Component c in g.m_components) c.m_destroying = true;
                }
                foreach (GameObject g in tree)
                    foreach (Component c in g.m_components.ToArray()) SendDisable(c);
                foreach (GameObject g in tree)
                    foreach (Component c in g.m_components.ToArray()) SendDestroy(c);
                go.transform.SetParentRaw(null);
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.m_components) Finish(c);
                    g.m_destroyed = true;
                    RemoveRef(s_objects, g);
                }
            }
            else if (comp != null)
            {
                if (comp is Transform)
                {
                    Debug.LogError("Destroying the Transform component is not permitted; destroy the GameObject instead.");
                    return;
                }
                if (ReferenceEquals(comp.m_gameObject, null)) { comp.m_destroyed = true; return; }
                comp.m_destroying = true;
                SendDisable(comp);
                SendDestroy(comp);
                Finish(comp);
                RemoveRef(comp.m_gameObject.m_components, comp);
            }
            else o.m_destroyed = true;
        }

        static void CollectTree(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform t in go.transform.m_children) CollectTree(t.m_gameObject, tree);
        }

        static void SendDisable(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && mb.m_enabledState)
            {
                mb.m_enabledState = false;
                Send(mb, "OnDisable");
            }
        }

        static void SendDestroy(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && mb.m_awoken) Send(mb, "OnDestroy");
        }

        static void Finish(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                KillCoroutines(mb);
                CancelInvokes(mb, null);
                RemoveRef(s_pendingStarts, mb);
            }
            c.m_destroyed = true;
        }

        // ---- scenes --------------------------------------------------------------------------

        internal static void QueueLoad(string name, AsyncOperation op)
        {
            s_pendingLoads.Add(new KeyValuePair<string, AsyncOperation>(name, op));
        }

        /// <summary>A scene load at the frame boundary: every root object not kept by
        /// DontDestroyOnLoad is destroyed; the new scene is empty (there is no scene data) unless
        /// Application.SceneLoaded builds objects for it.</summary>
        static void ProcessLoads()
        {
            // Every queued load runs here in turn at the start of the frame, and its
            // AsyncOperation goes straight to done with progress 1 in that one frame, whereas
            // Unity reports intermediate progress while an asynchronous load runs.
            while (s_pendingLoads.Count > 0)
            {
                KeyValuePair<string, AsyncOperation> load = s_pendingLoads[0];
                s_pendingLoads.RemoveAt(0);
                foreach (GameObject go in s_objects.ToArray())
                    if (!go.m_destroyed && !go.m_destroying && ReferenceEquals(go.transform.m_parent, null) && !go.m_dontDestroyOnLoad && !go.m_isPrefab)
                    {
                        try { DestroyNow(go); } catch (Exception e) { ReportException(e, "scene unload"); }
                    }
                Application.s_loadedLevelName = load.Key;
                s_levelLoadTime = s_time;
                Debug.Log("scene " + load.Key + " loaded (no scene data here)");
                Action<string> hook = Application.SceneLoaded;
                if (hook != null) Guard(() => hook(load.Key), "Application.SceneLoaded(" + load.Key + ")");
                load.Value.progress = 1f;
                load.Value.isDone = true;
            }
        }
    }
}
