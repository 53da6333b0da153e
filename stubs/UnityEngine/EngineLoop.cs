// Stand-in for Unity's player loop and scene manager: message dispatch by name (Awake, OnEnable,
// Start, FixedUpdate, Update, LateUpdate, OnDisable, ...), activation order, deferred Destroy and
// scene switches. EngineLoop is the host-facing side: the host registers scene builders and steps
// frames of FrameTime game time, deterministically.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Advertisements;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    /// <summary>
    /// Only these messages are looked up, so a script's OnDestroy, OnCollisionEnter,
    /// OnApplicationPause or OnBecameVisible is never called in this stub, although Unity calls
    /// them.
    /// </summary>
    enum Msg { Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnApplicationQuit, OnTriggerEnter, OnTriggerStay, OnTriggerExit, OnCollisionStay, OnCollisionExit }

    public static class EngineLoop
    {
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        internal static int frame;
        static readonly List<Object> s_ToDestroy = new List<Object>();
        static readonly Dictionary<int, Action> s_Scenes = new Dictionary<int, Action>();
        static readonly Dictionary<Type, MethodInfo[]> s_MessageCache = new Dictionary<Type, MethodInfo[]>();
        static List<GameObject> s_Loading;     // objects made by the running scene builder
        static int s_PendingScene = -1;
        static AsyncOperation s_PendingOp;
        static bool s_Dirty, s_QuitSent;

        internal static bool loading => s_Loading != null;

        /// <summary>Exceptions caught in messages and coroutines, plus Debug.LogError calls.</summary>
        public static int ErrorCount { get; internal set; }
        /// <summary>Set by Application.Quit().</summary>
        public static bool QuitRequested { get; internal set; }
        public static int ActiveSceneIndex { get; private set; } = -1;

        /// <summary>The builder creates the scene's objects; it runs in a loading scope where
        /// components get no messages until it returns.</summary>
        public static void RegisterScene(int buildIndex, Action builder) => s_Scenes[buildIndex] = builder;

        /// <summary>Destroys every object (without messages) and forgets scenes, coroutines, pending
        /// loads, input, time, errors, the quit request, Social and Advertisement state. Random is kept.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go._destroyed = true;
                foreach (Component c in go._components) c._destroyed = true;
            }
            objects.Clear(); behaviours.Clear(); colliders.Clear(); bodies.Clear();
            s_ToDestroy.Clear(); s_Scenes.Clear();
            s_Loading = null; s_PendingScene = -1; s_PendingOp = null;
            s_Dirty = s_QuitSent = false;
            Scheduler.Reset();
            Physics.Reset();
            Input.Reset();
            Time.Reset();
            Shader.Reset();
            Advertisement.Reset();
            Social.Active = new Local();
            ErrorCount = 0;
            QuitRequested = false;
            ActiveSceneIndex = -1;
            frame = 0;
        }

        /// <summary>Runs Step() for round(seconds / FrameTime) frames, stopping early on Application.Quit().</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !QuitRequested; i++)
                Step();
        }

        /// <summary>One frame: fixed steps (FixedUpdate, WaitForFixedUpdate, physics), Update,
        /// coroutines, LateUpdate, WaitForEndOfFrame, deferred Destroy, then a pending scene switch.</summary>
        public static void Step()
        {
            frame++;
            Advertisement.RunDue();
            Input.BeginFrame();
            float dt = FrameTime * Time.timeScale;
            double end = Time.s_Time + dt;
            RunStarts();
            while (Time.timeScale > 0 && Time.s_FixedTime + Time.fixedDeltaTime <= end + 1e-6)
            {
                Time.s_FixedTime += Time.fixedDeltaTime;
                Time.s_InFixed = true;
                RunStarts();
                Broadcast(Msg.FixedUpdate);
                // WaitForFixedUpdate coroutines resume here, before Physics.Simulate; Unity
                // resumes them after its internal physics step and the trigger and collision
                // callbacks.
                Scheduler.Resume(Scheduler.Phase.Fixed);
                Physics.Simulate(Time.fixedDeltaTime);
                Time.s_InFixed = false;
            }
            Time.s_Time = end;
            Time.s_DeltaTime = dt;
            RunStarts();
            Broadcast(Msg.Update);
            Scheduler.Resume(Scheduler.Phase.Frame);
            Broadcast(Msg.LateUpdate);
            Scheduler.Resume(Scheduler.Phase.EndOfFrame);
            // Destroy calls take effect here, after the WaitForEndOfFrame coroutines have run;
            // Unity does the destruction after the Update loop but before rendering, so its
            // end-of-frame coroutines already find those objects gone.
            FlushDestroy();
            if (QuitRequested && !s_QuitSent)
            {
                s_QuitSent = true;
                ForEachBehaviour(mb => { if (mb._awoken) Send(mb, Msg.OnApplicationQuit); });
            }
            AdvanceSceneLoad();
            Input.EndFrame();
            Compact();
        }

        static void ForEachBehaviour(Action<MonoBehaviour> action)
        {
            int n = behaviours.Count;   // behaviours added meanwhile wait for the next pass
            for (int i = 0; i < n; i++)
                if (!behaviours[i]._destroyed) action(behaviours[i]);
        }

        static void RunStarts() => ForEachBehaviour(mb =>
        {
            if (mb._enableSent && !mb._started)
            {
                mb._started = true;
                Send(mb, Msg.Start);
            }
        });

        // Only behaviours that are enabled when the phase begins take part: one enabled during the
        // phase waits for the next frame, as Unity's behaviour lists do.
        static void Broadcast(Msg msg)
        {
            List<MonoBehaviour> taking = behaviours.FindAll(mb => !mb._destroyed && mb._enableSent && mb._started && mb._messages[(int)msg] != null);
            foreach (MonoBehaviour mb in taking)
                if (!mb._destroyed && mb._enableSent) Send(mb, msg);
        }

        // ---- messages -------------------------------------------------------------------------

        static MethodInfo[] MessagesOf(Type type)
        {
            if (s_MessageCache.TryGetValue(type, out MethodInfo[] table)) return table;
            string[] names = Enum.GetNames(typeof(Msg));
            table = new MethodInfo[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                // Trigger and collision messages are matched only with exactly one parameter, so a
                // parameterless OnCollisionStay(), which Unity also calls, is not found here.
                int arity = i >= (int)Msg.OnTriggerEnter ? 1 : 0;
                for (Type t = type; table[i] == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    table[i] = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == names[i] && m.GetParameters().Length == arity);
            }
            return s_MessageCache[type] = table;
        }

        /// <summary>Calls the message if the script has it; an exception is logged and the frame goes on.</summary>
        internal static void Send(MonoBehaviour mb, Msg msg, object arg = null)
        {
            MethodInfo method = mb._messages?[(int)msg];
            if (method == null) return;
            try
            {
                object result = method.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, arg == null ? null : new[] { arg }, null);
                if (result is System.Collections.IEnumerator routine)   // IEnumerator Start() and the like
                    mb.StartCoroutine(routine);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>Physics messages go to every awake script of an active object, enabled or not.</summary>
        internal static void SendToObject(GameObject go, Msg msg, object arg)
        {
            if (ReferenceEquals(go, null) || !go.activeInHierarchy) return;
            foreach (Component c in go._components.ToArray())
                if (c is MonoBehaviour mb && mb._awoken && !mb._destroyed && go.activeInHierarchy)
                    Send(mb, msg, arg);
        }

        // ---- registration and activation -------------------------------------------------------

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            s_Loading?.Add(go);
        }

        internal static void OnComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                mb._messages = MessagesOf(mb.GetType());
                behaviours.Add(mb);
            }
            else if (c is Collider col) colliders.Add(col);
            else if (c is Rigidbody body) bodies.Add(body);
        }

        /// <summary>Brings messages in line with the object's activeInHierarchy, for it and its
        /// subtree: Awake and OnEnable when it becomes active, OnDisable (and coroutines stopped)
        /// when it stops being active. Nothing happens inside a loading scope.</summary>
        internal static void Sync(GameObject go)
        {
            if (loading || go._destroyed) return;
            bool now = go.activeInHierarchy;
            if (now != go._activeRecorded)
            {
                go._activeRecorded = now;
                foreach (Component c in go._components.ToArray())
                {
                    if (go._destroyed || go._activeRecorded != now) break;
                    if (!(c is MonoBehaviour mb) || mb._destroyed) continue;
                    if (now) Activate(mb); else Deactivate(mb);
                }
            }
            foreach (Transform child in go._transform._children.ToArray())
                if (ReferenceEquals(child._parent, go._transform)) Sync(child._go);
        }

        internal static void Activate(MonoBehaviour mb)
        {
            if (!mb._awoken)
            {
                mb._awoken = true;
                Send(mb, Msg.Awake);
            }
            if (mb._destroyed || !mb._go._activeRecorded || !mb._go.activeInHierarchy) return;
            if (mb._enabled && !mb._enableSent)
            {
                mb._enableSent = true;
                Send(mb, Msg.OnEnable);
            }
        }

        static void Deactivate(MonoBehaviour mb)
        {
            Scheduler.StopAll(mb);
            if (mb._enableSent)
            {
                mb._enableSent = false;
                Send(mb, Msg.OnDisable);
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (loading || ReferenceEquals(mb._go, null) || mb._destroyed || !mb._awoken || !mb._go._activeRecorded) return;
            if (mb._enabled && !mb._enableSent)
            {
                mb._enableSent = true;
                Send(mb, Msg.OnEnable);
            }
            else if (!mb._enabled && mb._enableSent)
            {
                mb._enableSent = false;
                Send(mb, Msg.OnDisable);
            }
        }

        // ---- destruction -----------------------------------------------------------------------

        internal static void DestroyLater(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !obj._destroyed && !s_ToDestroy.Contains(obj)) s_ToDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj._destroyed) return;
            s_Dirty = true;
            if (obj is GameObject go) Kill(new[] { go }, true);
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb && !ReferenceEquals(mb._go, null)) Deactivate(mb);
                c._destroyed = true;
                c._go?._components.Remove(c);
            }
            else obj._destroyed = true;
        }

        static void FlushDestroy()
        {
            while (s_ToDestroy.Count > 0)
            {
                Object[] batch = s_ToDestroy.ToArray();
                s_ToDestroy.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
        }

        // OnDisable for all the trees first (while they are all still alive), then gone.
        static void Kill(IList<GameObject> roots, bool messages)
        {
            var nodes = new List<GameObject>();
            foreach (GameObject root in roots) Gather(root, nodes);
            if (messages)
                foreach (GameObject n in nodes)
                    if (n._activeRecorded && !n._destroyed)
                    {
                        n._activeRecorded = false;
                        foreach (Component c in n._components.ToArray())
                            if (c is MonoBehaviour mb) Deactivate(mb);
                    }
            foreach (GameObject root in roots)
            {
                Transform t = root._transform;
                if (!ReferenceEquals(t._parent, null) && !roots.Contains(t._parent._go)) t._parent._children.Remove(t);
            }
            foreach (GameObject n in nodes)
            {
                n._destroyed = true;
                foreach (Component c in n._components)
                {
                    c._destroyed = true;
                    if (c is MonoBehaviour mb) Scheduler.StopAll(mb);
                }
            }
        }

        static void Gather(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go._transform._children) Gather(child._go, into);
        }

        static void Compact()
        {
            Scheduler.Compact();
            if (!s_Dirty) return;
            s_Dirty = false;
            objects.RemoveAll(o => o._destroyed);
            behaviours.RemoveAll(o => o._destroyed);
            colliders.RemoveAll(o => o._destroyed);
            bodies.RemoveAll(o => o._destroyed);
        }

        // ---- scenes ----------------------------------------------------------------------------

        internal static void RequestScene(int buildIndex, AsyncOperation op)
        {
            s_PendingScene = buildIndex;
            s_PendingOp = op;
        }

        static void AdvanceSceneLoad()
        {
            if (s_PendingScene < 0) return;
            if (s_PendingOp != null && s_PendingOp._stage < 3)
            {
                s_PendingOp.progress = ++s_PendingOp._stage * 3 / 10f;   // 0.3, 0.6, 0.9, then the switch
                return;
            }
            int index = s_PendingScene;
            AsyncOperation op = s_PendingOp;
            s_PendingScene = -1;
            s_PendingOp = null;
            SwitchScene(index);
            if (op != null)
            {
                op.progress = 1f;
                op.isDone = true;
            }
        }

        static void SwitchScene(int index)
        {
            if (!s_Scenes.TryGetValue(index, out Action builder))
            {
                Debug.LogError("Scene with build index " + index + " is not registered.");
                return;
            }
            Kill(objects.Where(o => !o._destroyed && ReferenceEquals(o._transform._parent, null) && !o._dontDestroy).ToList(), true);
            s_Dirty = true;
            ActiveSceneIndex = index;
            var made = new List<GameObject>();
            s_Loading = made;
            try { builder(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { s_Loading = null; }
            var roots = new HashSet<GameObject>();
            foreach (GameObject go in made)
                if (!go._destroyed && roots.Add(go._transform.root._go)) Sync(go._transform.root._go);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Switches at the end of the current frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => EngineLoop.RequestScene(sceneBuildIndex, null);

        /// <summary>Progress rises 0.3 a frame to 0.9, then the switch happens and isDone turns true.</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            var op = new AsyncOperation();
            EngineLoop.RequestScene(sceneBuildIndex, op);
            return op;
        }
    }
}
