// Stand-in for the Unity player loop (the engine's own driver API for the host and tests), plus
// Time, Random and SceneManager. One Step is one frame of Time.fixedDeltaTime: pending Starts,
// FixedUpdate, physics and its messages, Update, invokes and coroutines, LateUpdate, end-of-frame
// coroutines and destroys, then a pending scene load. Messages are found by reflection.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static RuntimePlatform Platform = RuntimePlatform.Android;
        public static bool PointerOverUI;
        public static event Action OnReset;
        // Every exception thrown by a message, invoke or coroutine (Unity logs them and goes on).
        public static readonly List<Exception> Exceptions = new List<Exception>();

        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Component> pendingStarts = new List<Component>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string pendingScene;

        public static void Reset(string dataPath)
        {
            foreach (Component c in components) { c.destroyed = true; c.gameObject.destroyed = true; }
            roots.Clear(); components.Clear(); pendingStarts.Clear(); invokes.Clear(); coroutines.Clear(); destroyQueue.Clear();
            pendingScene = null;
            PhysicsWorld.Clear();
            Time.frameCount = 0; Time.timeD = 0;
            Time.fixedDeltaTime = 0.02f; Time.timeScale = 1f; Time.maximumDeltaTime = 1f / 3f;
            Random.InitState(Random.DefaultSeed);
            Input.Clear();
            PointerOverUI = false;
            Exceptions.Clear();
            Physics.gravity = new Vector3(0f, -9.81f, 0f);
            QualitySettings.vSyncCount = 1;
            Debug.unityLogger.logEnabled = true;
            Application.targetFrameRate = -1;
            Application.OpenedUrls.Clear();
            Application.persistentDataPath = Path.GetFullPath(dataPath);
            Directory.CreateDirectory(Application.persistentDataPath);
            PlayerPrefs.Load();
            OnReset?.Invoke();
        }

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        public static void SetPointer(Vector3 screenPosition, bool pressed) { Input.Enqueue(screenPosition, pressed); }

        public static void SendApplicationPause(bool paused)
        {
            foreach (Component c in components.ToArray())
                if (c.awoken && !c.destroyed && c.gameObject.activeInHierarchy)
                {
                    if (paused) Send(c, "OnApplicationFocus", false);
                    Send(c, "OnApplicationPause", paused);
                    if (!paused) Send(c, "OnApplicationFocus", true);
                }
        }

        public static void Run(float seconds)
        {
            for (int n = (int)Math.Round(seconds / Time.fixedDeltaTime); n > 0; n--) Step();
        }

        public static void Step()
        {
            Input.NextFrame();
            Time.frameCount++;
            Time.timeD += Time.deltaTime;
            RunStarts();
            // FixedUpdate runs exactly once per Step here, because every frame lasts
            // fixedDeltaTime. Unity runs it zero or more times per frame, depending on how much
            // time has passed.
            Broadcast(Hot.FixedUpdate);
            PhysicsWorld.Step();
            RunStarts();
            Broadcast(Hot.Update);
            RunInvokes();
            RunCoroutines(false);
            Broadcast(Hot.LateUpdate);
            RunCoroutines(true);
            RunDestroys();
            if (pendingScene != null) LoadPendingScene();
        }

        static readonly List<Component> snapshot = new List<Component>();
        static void Broadcast(Hot message)
        {
            snapshot.Clear();
            snapshot.AddRange(components);
            foreach (Component c in snapshot)
                if (c.live && c.started && !c.destroyed) Call(c, HotMessage(c, message), null);
        }

        static void RunStarts()
        {
            if (pendingStarts.Count == 0) return;
            Component[] list = pendingStarts.ToArray();
            pendingStarts.Clear();
            foreach (Component c in list)
            {
                if (c.destroyed || c.started) continue;
                if (!c.live) { pendingStarts.Add(c); continue; }
                c.started = true;
                Send(c, "Start");
            }
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.Cancelled || Time.timeD + 1e-6 < i.Due) continue;
                if (i.Target.destroyed) { i.Cancelled = true; continue; }
                // A repeat rate of zero or less is raised to 1e-4 seconds here, so it still fires
                // about once per Step. Unity instead rejects such a rate when InvokeRepeating is
                // called.
                if (i.Rate >= 0f) i.Due += Math.Max(i.Rate, 1e-4); else i.Cancelled = true;
                Message m = FindMessage(i.Target.GetType(), i.Method, null);
                if (m == null || m.HasArg)
                    Debug.LogError("Trying to Invoke method: " + i.Target.GetType().Name + "." + i.Method + " couldn't be called.");
                else Call(i.Target, m, null);
            }
            invokes.RemoveAll(i => i.Cancelled);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed) co.done = true;
                else if (endOfFrame ? co.endOfFrame : co.Ready) co.Advance();
            }
            if (endOfFrame) coroutines.RemoveAll(co => co.done);
        }

        static void RunDestroys()
        {
            for (int pass = 0; pass < 8; pass++)
            {
                var due = destroyQueue.FindAll(e => Time.timeD + 1e-6 >= e.Value);
                if (due.Count == 0) break;
                destroyQueue.RemoveAll(e => Time.timeD + 1e-6 >= e.Value);
                foreach (var e in due) DestroyNow(e.Key);
            }
            components.RemoveAll(c => c.destroyed);
        }

        static void LoadPendingScene()
        {
            string name = pendingScene;
            pendingScene = null;
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (Transform r in roots.ToArray()) if (!r.gameObject.keep) DestroyNow(r.gameObject);
            components.RemoveAll(c => c.destroyed);
            try { build(); } catch (Exception e) { Report(e); }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                Component[] all = go.GetComponentsInChildren<Component>(true);
                foreach (Component c in all) if (c.live) { c.live = false; Send(c, "OnDisable"); }
                foreach (Component c in all) if (c.awoken && !c.destroyed) Send(c, "OnDestroy");
                go.transform.Detach();
                foreach (Component c in all) { c.destroyed = true; c.gameObject.destroyed = true; }
            }
            else if (obj is Component c)
            {
                if (c.live) { c.live = false; Send(c, "OnDisable"); }
                if (c.awoken) Send(c, "OnDestroy");
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        // Brings the lifecycle of a GameObject's subtree (or of one component) up to date after a
        // change of active state, parent, enabled or a new component: Awake when first active in the
        // hierarchy, then OnEnable/OnDisable as the component becomes live or not.
        internal static void Refresh(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Component c in go.components.ToArray()) Sync(c);
            if (!go.activeInHierarchy)
                foreach (Coroutine co in coroutines) if (co.owner.gameObject == go) co.done = true;
            foreach (Transform child in go.transform.children.ToArray()) Refresh(child.gameObject);
        }

        internal static void Refresh(GameObject go, Component c) { if (!go.destroyed) Sync(c); }

        static void Sync(Component c)
        {
            if (c.destroyed) return;
            if (!c.awoken && c.gameObject.activeInHierarchy)
            {
                c.awoken = true;
                pendingStarts.Add(c);
                Send(c, "Awake");
            }
            bool live = !c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.m_Enabled);
            if (live == c.live) return;
            c.live = live;
            Send(c, live ? "OnEnable" : "OnDisable");
        }

        internal sealed class Message
        {
            public MethodInfo Method;
            public bool HasArg;
        }
        static readonly Dictionary<Type, Dictionary<string, Message>> messages = new Dictionary<Type, Dictionary<string, Message>>();

        // The messages sent every frame or step, looked up once per type and kept on the component.
        internal enum Hot { FixedUpdate, Update, LateUpdate, OnCollisionEnter, OnCollisionStay, OnCollisionExit, OnTriggerEnter, OnTriggerStay, OnTriggerExit }
        static readonly Dictionary<Type, Message[]> hotMessages = new Dictionary<Type, Message[]>();

        internal static Message HotMessage(Component c, Hot which)
        {
            if (c.hot == null)
            {
                Type t = c.GetType();
                if (!hotMessages.TryGetValue(t, out c.hot))
                {
                    string[] names = Enum.GetNames(typeof(Hot));
                    c.hot = hotMessages[t] = new Message[names.Length];
                    for (int i = 0; i < names.Length; i++)
                        c.hot[i] = FindMessage(t, names[i], i < 3 ? null : i < 6 ? typeof(Collision) : typeof(Collider));
                }
            }
            return c.hot[(int)which];
        }

        // A method named after a message: public or private, on the type or a base class; no
        // parameter, or one that takes argType.
        static Message FindMessage(Type type, string name, Type argType)
        {
            if (!messages.TryGetValue(type, out Dictionary<string, Message> byName))
                messages[type] = byName = new Dictionary<string, Message>();
            if (byName.TryGetValue(name, out Message found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(Object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.ContainsGenericParameters) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 || ps.Length == 1 && argType != null && ps[0].ParameterType.IsAssignableFrom(argType))
                    {
                        found = new Message { Method = m, HasArg = ps.Length == 1 };
                        break;
                    }
                }
            byName[name] = found;
            return found;
        }

        internal static void Send(Component c, string message, object arg = null)
        {
            Call(c, FindMessage(c.GetType(), message, arg?.GetType()), arg);
        }

        internal static void Call(Component c, Message m, object arg)
        {
            if (m == null) return;
            try { m.Method.Invoke(c, m.HasArg ? new[] { arg } : null); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        internal sealed class Invocation
        {
            internal readonly MonoBehaviour Target;
            internal readonly string Method;
            internal readonly float Rate;
            internal double Due;
            internal bool Cancelled;

            internal Invocation(MonoBehaviour target, string method, float delay, float rate)
            {
                Target = target; Method = method; Rate = rate;
                Due = Time.timeD + delay;
            }
        }
    }

    public static class Time
    {
        internal static double timeD;
        public static float time { get { return (float)timeD; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// Always fixedDeltaTime times timeScale, e.g. 0.02 × 1 = 0.02 after Reset. In Unity it is
        /// the measured length of the last frame.
        /// </summary>
        public static float deltaTime { get { return fixedDeltaTime * timeScale; } }
        /// <summary>
        /// Equals fixedDeltaTime here rather than the real time the frame took, as it does in
        /// Unity.
        /// </summary>
        public static float unscaledDeltaTime { get { return fixedDeltaTime; } }
        /// <summary>
        /// Stored only: nothing in this stub caps deltaTime with it, unlike Unity, which limits how
        /// far one frame may advance time to this value.
        /// </summary>
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static int frameCount { get; internal set; }
    }

    // Seedable xorshift128 generator; the default seed is fixed so runs repeat.
    public static class Random
    {
        /// <summary>
        /// Fixed, so every run and every Engine.Reset give the same sequence. Unity seeds Random
        /// from a varying value at startup unless InitState is called.
        /// </summary>
        internal const int DefaultSeed = 12345;
        static uint x, y, z, w;

        static Random() { InitState(DefaultSeed); }

        public static void InitState(int seed)
        {
            x = (uint)seed;
            y = x * 1812433253u + 1u;
            z = y * 1812433253u + 1u;
            w = z * 1812433253u + 1u;
        }

        static uint Next()
        {
            uint t = x ^ (x << 11);
            x = y; y = z; z = w;
            return w = w ^ (w >> 19) ^ t ^ (t >> 8);
        }

        public static float value { get { return (Next() & 0x7FFFFFu) / 8388607f; } }
        public static float Range(float minInclusive, float maxInclusive) { return minInclusive + (maxInclusive - minInclusive) * value; }
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive >= maxExclusive) return minInclusive;
            return (int)(minInclusive + (long)(Next() % (ulong)((long)maxExclusive - minInclusive)));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }
    }
}
