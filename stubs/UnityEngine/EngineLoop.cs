// Stand-in for the part of the Unity engine that runs the game: the frame loop, the messages
// (Awake, OnEnable, Start, Update, OnDisable, OnDestroy, OnApplicationPause, OnTriggerEnter2D),
// coroutines, Invoke, 2D circle triggers, scene loading and input. Only the host calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        private static readonly List<Component> pendingAwake = new List<Component>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        private static readonly List<(Object target, float at)> delayedDestroys = new List<(Object, float)>();
        private static readonly HashSet<(CircleCollider2D, CircleCollider2D)> touching = new HashSet<(CircleCollider2D, CircleCollider2D)>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static int deferDepth;
        private static bool inFrame;
        private static string pendingScene;

        /// <summary>Run once a frame after the Updates: the UniRx and DOTween stand-ins hook in here.</summary>
        internal static event Action BeforeUpdate, AfterUpdate;

        public static bool QuitRequested { get; internal set; }
        public static int FrameCount { get; private set; }
        internal static string ActiveScene = string.Empty;

        public static void RegisterScene(string name, Action builder)
        {
            sceneBuilders[name] = builder;
        }

        /// <summary>A prefab: an object that is never awake, never found and only copied by Instantiate.</summary>
        public static GameObject Prefab(string name, params Type[] components)
        {
            deferDepth++;
            var go = new GameObject(name) { isAsset = true };
            foreach (Type type in components)
                go.AddComponent(type);
            deferDepth--;
            return go;
        }

        /// <summary>The objects of the loaded scenes, inactive ones too; not the prefabs.</summary>
        public static GameObject[] SceneObjects()
        {
            return Objects.Where(go => !go.transform.root.gameObject.isAsset).ToArray();
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames && !QuitRequested; i++)
                Frame();
        }

        public static void Run(float seconds)
        {
            Step(Mathf.Max(1, (int)Math.Round(seconds / FrameTime)));
        }

        public static void Press(float x, float y)
        {
            // Pressing again while held drags the pointer there.
            Input.mousePosition = new Vector3(x, y, 0f);
            Input.pendingDown |= !Input.held;
            Input.held = true;
        }

        public static void Release()
        {
            Input.held = false;
        }

        public static void PressBack()
        {
            Input.pendingEscape = true;
        }

        public static void SendApplicationPause(bool paused)
        {
            foreach (MonoBehaviour b in Behaviours().Where(b => b.gameObject.activeInHierarchy))
                Send(b, "OnApplicationPause", paused);
        }

        /// <summary>Offline, Application.internetReachability is NotReachable.</summary>
        public static void SetOffline(bool offline)
        {
            Application.internetReachability = offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        /// <summary>Forgets everything: for a fresh start in the same process.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Objects.ToArray())
                DestroyNow(go);
            Objects.Clear();
            pendingAwake.Clear();
            coroutines.Clear();
            invokes.Clear();
            delayedDestroys.Clear();
            touching.Clear();
            pendingScene = null;
            ActiveScene = string.Empty;
            QuitRequested = false;
            Time.Reset();
            Input.held = Input.pendingDown = Input.pendingEscape = false;
            EasyMobile.InAppPurchasing.completeNext = false;
        }

        /// <summary>
        /// Outside a frame the scene is torn down, built and awoken within this call. Unity's
        /// SceneManager.LoadScene never loads within the call; the scene arrives on a later frame.
        /// </summary>
        internal static void LoadScene(string name)
        {
            if (inFrame)
            {
                pendingScene = name;
                return;
            }
            if (!sceneBuilders.TryGetValue(name, out Action builder))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: no builder is registered for it");
                return;
            }
            foreach (GameObject go in Objects.ToArray())
            {
                if (go.transform.parent is null && !go.keptOnLoad)
                    DestroyNow(go);
            }
            ActiveScene = name;
            deferDepth++;
            try
            {
                builder();
            }
            finally
            {
                deferDepth--;
            }
            AwakePending();
        }

        /// <summary>
        /// Every frame advances game time by exactly FrameTime, and no FixedUpdate or LateUpdate is
        /// sent. Trigger checks run after Update and the coroutines, whereas Unity runs physics and
        /// OnTriggerEnter2D before Update, with frame times that vary.
        /// </summary>
        private static void Frame()
        {
            Time.Advance(FrameTime);
            FrameCount++;
            Input.BeginFrame();
            inFrame = true;
            try
            {
                MonoBehaviour[] live = Behaviours().Where(b => b.gameObject.activeInHierarchy).ToArray();
                foreach (MonoBehaviour b in live)
                {
                    if (!b.started && b.gameObject.activeInHierarchy)
                    {
                        b.started = true;
                        Send(b, "Start");
                    }
                }
                Hook(BeforeUpdate);
                foreach (MonoBehaviour b in live)
                {
                    if (b.gameObject.activeInHierarchy)
                        Send(b, "Update");
                }
                RunInvokes();
                RunCoroutines();
                Hook(AfterUpdate);
                RunTriggers();
                RunDelayedDestroys();
            }
            finally
            {
                inFrame = false;
            }
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                LoadScene(scene);
            }
        }

        private static void Hook(Action hooks)
        {
            foreach (Action hook in hooks?.GetInvocationList() ?? new Delegate[0])
            {
                try
                {
                    hook();
                }
                catch (Exception e)
                {
                    Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
                }
            }
        }

        private static IEnumerable<MonoBehaviour> Behaviours()
        {
            return Objects.ToArray().SelectMany(go => go.components.ToArray()).OfType<MonoBehaviour>().Where(b => !b.destroyed);
        }

        internal static void Register(GameObject go)
        {
            Objects.Add(go);
        }

        internal static void ComponentAdded(Component component)
        {
            if (deferDepth > 0)
            {
                pendingAwake.Add(component);
                return;
            }
            if (component.gameObject.activeInHierarchy)
                Activate(component);
        }

        internal static void BeginDefer()
        {
            deferDepth++;
        }

        internal static void EndDefer()
        {
            deferDepth--;
            if (deferDepth == 0)
                AwakePending();
        }

        private static void AwakePending()
        {
            Component[] pending = pendingAwake.ToArray();
            pendingAwake.Clear();
            foreach (Component c in pending)
            {
                if (!c.destroyed && c.gameObject.activeInHierarchy)
                    Activate(c);
            }
        }

        private static void Activate(Component component)
        {
            if (!(component is MonoBehaviour b) || b.destroyed)
                return;
            if (deferDepth > 0)
            {
                if (!pendingAwake.Contains(b))
                    pendingAwake.Add(b);
                return;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (!b.onEnabled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.onEnabled = true;
                Send(b, "OnEnable");
            }
        }

        private static void Deactivate(MonoBehaviour b)
        {
            if (!b.onEnabled)
                return;
            b.onEnabled = false;
            Send(b, "OnDisable");
            b.RaiseDisabled();
        }

        internal static void ActiveChanged(GameObject go)
        {
            var subtree = new List<GameObject>();
            Collect(go.transform, subtree);
            foreach (GameObject g in subtree)
            {
                bool active = g.activeInHierarchy;
                foreach (Component c in g.components.ToArray())
                {
                    if (!(c is MonoBehaviour b) || b.destroyed)
                        continue;
                    if (active)
                        Activate(b);
                    else
                    {
                        Deactivate(b);
                        StopCoroutines(b);
                    }
                }
            }
        }

        private static void Collect(Transform t, List<GameObject> into)
        {
            into.Add(t.gameObject);
            foreach (Transform child in t.children.ToArray())
                Collect(child, into);
        }

        /// <summary>
        /// With no delay the object is destroyed at once, so OnDisable and OnDestroy run inside
        /// this call and the object is gone for the rest of the frame. Unity's Destroy waits until
        /// after the current Update loop.
        /// </summary>
        internal static void Destroy(Object obj, float delay)
        {
            if (obj is null || obj.destroyed)
                return;
            if (delay > 0f)
                delayedDestroys.Add((obj, Time.time + delay));
            else
                DestroyNow(obj);
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is GameObject go)
            {
                var subtree = new List<GameObject>();
                Collect(go.transform, subtree);
                foreach (GameObject g in subtree)
                {
                    foreach (Component c in g.components.ToArray())
                        DestroyComponent(c);
                }
                foreach (GameObject g in subtree)
                {
                    g.destroyed = true;
                    Objects.Remove(g);
                }
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c.destroyed)
                return;
            if (c is MonoBehaviour b)
            {
                Deactivate(b);
                StopCoroutines(b);
                if (b.awoken)
                    Send(b, "OnDestroy");
            }
            c.destroyed = true;
            c.RaiseDestroyed();
        }

        private static void RunDelayedDestroys()
        {
            foreach (var entry in delayedDestroys.ToArray())
            {
                if (entry.at <= Time.time)
                {
                    delayedDestroys.Remove(entry);
                    Destroy(entry.target, 0f);
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            if (Advance(co))
                coroutines.Add(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            coroutines.RemoveAll(c => ReferenceEquals(c.owner, owner));
        }

        /// <summary>
        /// Only WaitForSeconds is waited on. Any other yielded value, including a nested
        /// IEnumerator or Coroutine, WaitForEndOfFrame or WaitUntil, resumes the routine on the
        /// next frame, whereas Unity waits for a nested coroutine to finish.
        /// </summary>
        private static bool Advance(Coroutine co)
        {
            if (!co.routine.MoveNext())
                return false;
            co.resumeAt = co.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : Time.time;
            co.resumeFrame = FrameCount + 1;
            return true;
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!coroutines.Contains(co) || co.resumeAt > Time.time || co.resumeFrame > FrameCount)
                    continue;
                if (!Advance(co))
                    coroutines.Remove(co);
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add((owner, method, Time.time + delay));
        }

        private static void RunInvokes()
        {
            foreach (var entry in invokes.ToArray())
            {
                if (entry.at > Time.time)
                    continue;
                invokes.Remove(entry);
                if (entry.owner != null)
                    Send(entry.owner, entry.method);
            }
        }

        /// <summary>
        /// Any two overlapping active circles on different objects get OnTriggerEnter2D, with no
        /// Rigidbody2D or isTrigger needed, unlike Unity. OnTriggerStay2D and OnTriggerExit2D are
        /// never sent.
        /// </summary>
        private static void RunTriggers()
        {
            CircleCollider2D[] colliders = Objects.ToArray()
                .Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<CircleCollider2D>())
                .Where(c => !c.destroyed).ToArray();
            var now = new HashSet<(CircleCollider2D, CircleCollider2D)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    CircleCollider2D a = colliders[i], b = colliders[j];
                    if (ReferenceEquals(a.gameObject, b.gameObject))
                        continue;
                    float reach = a.radius + b.radius;
                    if ((a.transform.position - b.transform.position).sqrMagnitude <= reach * reach)
                        now.Add((a, b));
                }
            }
            foreach (var pair in now)
            {
                if (touching.Contains(pair))
                    continue;
                SendTrigger(pair.Item1, pair.Item2);
                SendTrigger(pair.Item2, pair.Item1);
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        private static void SendTrigger(Collider2D self, Collider2D other)
        {
            if (self.destroyed || other.destroyed || !self.gameObject.activeInHierarchy || !other.gameObject.activeInHierarchy)
                return;
            foreach (Component c in self.gameObject.components.ToArray())
            {
                if (c is MonoBehaviour b && b.gameObject.activeInHierarchy)
                    Send(b, "OnTriggerEnter2D", other);
            }
        }

        internal static void Send(MonoBehaviour target, string message, params object[] args)
        {
            MethodInfo method = FindMessage(target.GetType(), message);
            if (method == null || target.destroyed)
                return;
            try
            {
                method.Invoke(target, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.GetType().Name + " in " + target.GetType().Name + "." + message + ": " + e.InnerException.Message + "\n" + e.InnerException.StackTrace);
            }
        }

        private static MethodInfo FindMessage(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out MethodInfo found))
                return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(flags).FirstOrDefault(m => m.Name == name);
                if (found != null)
                    break;
            }
            messages[(type, name)] = found;
            return found;
        }
    }
}
