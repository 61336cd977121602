// The engine stand-in's own loop and host API: the world of live objects, activation, destroys, and the frame (stand-in only; no Unity here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class EngineOptions
    {
        public string DataPath;
        public bool Editor;
        public bool Online = true;
        public string ResourcesPath;
        // Application.version: three parts, as the save code splits it; the patch number is above
        // every older patch that the save code corrects for (22 and below).
        public string Version = "1.0.30";
    }

    // Everything one run of the game holds; Engine.Reset starts a new one.
    internal sealed class World
    {
        internal readonly List<Transform> Roots = new List<Transform>();
        internal readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal readonly List<MonoBehaviour> PendingStart = new List<MonoBehaviour>();
        internal readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal readonly List<Invokes.Entry> Invokes = new List<Invokes.Entry>();
        internal readonly List<(Object obj, double due)> Destroys = new List<(Object, double)>();
        internal readonly List<AsyncOperation> Operations = new List<AsyncOperation>();
        internal readonly Dictionary<Type, ScriptableObject> SharedAssets = new Dictionary<Type, ScriptableObject>();
        internal readonly Dictionary<(string, Type), Object> ResourceCache = new Dictionary<(string, Type), Object>();
        internal readonly List<SceneManager.SceneInfo> Scenes = new List<SceneManager.SceneInfo>();
        internal int ActiveScene;
        internal int NextSceneHandle = 1;
        internal int NextId;
        internal bool QuitSent;
    }

    public static class Engine
    {
        internal static World W = new World();
        internal static EngineOptions Options = new EngineOptions { DataPath = DefaultDataPath };

        private static string DefaultDataPath => Path.Combine(AppContext.BaseDirectory, "Data");

        // Stand-ins with state of their own clear it here.
        internal static event Action WorldReset;

        public static Action<LogType, string> Log { get; set; } = (type, message) => Console.Error.WriteLine($"[{type}] {message}");

        public static bool Online { get; set; } = true;

        public static bool QuitRequested { get; internal set; }

        internal static int NextInstanceId() => ++W.NextId;

        // List lookups by reference: Unity's equality makes all destroyed objects equal.
        internal static int IndexOfRef<T>(List<T> list, T item) where T : class => list.FindIndex(x => ReferenceEquals(x, item));

        internal static void RemoveRef<T>(List<T> list, T item) where T : class
        {
            var i = IndexOfRef(list, item);
            if (i >= 0)
            {
                list.RemoveAt(i);
            }
        }

        // Ends the old world (its objects all count as destroyed; no messages are sent), clears the stand-in's state, sets time to 0.
        public static void Reset(EngineOptions options)
        {
            Options = options ?? new EngineOptions();
            Options.DataPath = Options.DataPath ?? DefaultDataPath;
            Directory.CreateDirectory(Options.DataPath);
            W = new World();
            Online = Options.Online;
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
            Random.InitState(0);
            Application.targetFrameRate = -1;
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            PlayerPrefs.Load();
            WorldReset?.Invoke();
        }

        // Live GameObjects, roots in order, each followed by its children (depth first).
        public static IEnumerable<GameObject> LiveObjects
        {
            get
            {
                var stack = new Stack<Transform>();
                for (var i = W.Roots.Count - 1; i >= 0; i--)
                {
                    stack.Push(W.Roots[i]);
                }
                while (stack.Count > 0)
                {
                    var t = stack.Pop();
                    if (t.go.destroyed || !t.go.IsLive)
                    {
                        continue;
                    }
                    yield return t.go;
                    for (var i = t.children.Count - 1; i >= 0; i--)
                    {
                        stack.Push(t.children[i]);
                    }
                }
            }
        }

        public static void PressKey(KeyCode key) => Input.Press(key);

        public static void SetPointer(Vector2 screenPos, bool pressed) => Input.QueuePointer(screenPos, pressed);

        public static void SendApplicationPause(bool paused)
        {
            foreach (var mb in W.Behaviours.ToArray())
            {
                if (!mb.destroyed && mb.awoken && mb.go.activeInHierarchy)
                {
                    Messages.Call(mb, "OnApplicationPause", paused);
                }
            }
        }

        // The game goes to the background for that long and comes back.
        public static void Background(float seconds)
        {
            // Only OnApplicationPause goes out here. Unity also sends OnApplicationFocus when the
            // app loses and regains focus.
            SendApplicationPause(true);
            Time.PassInBackground(seconds);
            SendApplicationPause(false);
        }

        // Frames until that much time has passed on the unscaled clock (so a paused game still returns).
        public static void Run(float seconds)
        {
            var frames = (int)Math.Ceiling(seconds / Time.FrameStep - 1e-3);
            for (var i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            W.Behaviours.RemoveAll(b => b.destroyed);
            Time.BeginFrame();
            Input.BeginFrame();
            while (Time.fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
            {
                Time.fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                CallAll("FixedUpdate");
                Step(Physics2D.EngineStep);
                Time.inFixedStep = false;
            }
            Step(Physics2D.EngineMouseStep);
            // Start runs only after the fixed steps, so a new script gets no FixedUpdate in its
            // first frame. In Unity, Start comes before the first FixedUpdate.
            RunPendingStarts();
            CallAll("Update");
            SceneManager.RunOperations();
            Invokes.Run();
            Coroutines.Run(false);
            Step(Animator.EngineStep);
            CallAll("LateUpdate");
            Coroutines.Run(true);
            RunDestroys();
            Step(AudioSource.EngineStep);
            // On quit only OnApplicationQuit is sent, once, and nothing is disabled or destroyed.
            // Unity follows it with OnDisable and OnDestroy on the scripts.
            if (QuitRequested && !W.QuitSent)
            {
                W.QuitSent = true;
                foreach (var mb in W.Behaviours.ToArray())
                {
                    if (!mb.destroyed && mb.awoken)
                    {
                        Messages.Call(mb, "OnApplicationQuit");
                    }
                }
            }
        }

        private static void Step(Action step)
        {
            try
            {
                step();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private static void CallAll(string message)
        {
            foreach (var mb in W.Behaviours.ToArray())
            {
                if (mb.started && mb.enableCalled && !mb.destroyed)
                {
                    Messages.Call(mb, message);
                }
            }
        }

        // Start runs before the first Update; scripts made during Start get theirs in the same pass.
        private static void RunPendingStarts()
        {
            for (var pass = 0; pass < 16 && W.PendingStart.Count > 0; pass++)
            {
                var list = W.PendingStart.ToArray();
                W.PendingStart.Clear();
                foreach (var mb in list)
                {
                    mb.startQueued = false;
                    if (mb.destroyed || mb.started || !mb.enableCalled)
                    {
                        continue;
                    }
                    mb.started = true;
                    if (Messages.Call(mb, "Start") is System.Collections.IEnumerator routine)
                    {
                        mb.StartCoroutine(routine);
                    }
                }
            }
        }

        // ---- hierarchy and activation ----

        internal static void AddLiveRoot(GameObject go)
        {
            go.IsLive = true;
            go.sceneHandle = W.ActiveScene;
            W.Roots.Add(go.transformField);
        }

        internal static List<Transform> RootTransforms(Transform t) => t.go.IsLive ? W.Roots : new List<Transform> { t };

        // Makes a built or cloned (dormant) tree live: Awake/OnEnable where it is active.
        internal static void MakeLive(GameObject root, int sceneHandle)
        {
            foreach (var go in Subtree(root, false))
            {
                go.IsLive = true;
                W.Behaviours.AddRange(go.components.OfType<MonoBehaviour>());
            }
            if (root.transformField.parentField == null)
            {
                root.sceneHandle = sceneHandle;
                W.Roots.Add(root.transformField);
            }
            if (root.activeInHierarchy)
            {
                Activate(root);
            }
        }

        // The object and its descendants, depth first; with activeOnly, not below an inactive one.
        internal static List<GameObject> Subtree(GameObject root, bool activeOnly)
        {
            var list = new List<GameObject> { root };
            for (var i = 0; i < list.Count; i++)
            {
                foreach (var c in list[i].transformField.children)
                {
                    if (!activeOnly || c.go.activeSelfField)
                    {
                        list.Add(c.go);
                    }
                }
            }
            return SortDepthFirst(root, list);
        }

        private static List<GameObject> SortDepthFirst(GameObject root, List<GameObject> members)
        {
            var set = new HashSet<GameObject>(members, ReferenceEqualityComparer.Instance);
            var result = new List<GameObject>();
            var stack = new Stack<GameObject>();
            stack.Push(root);
            while (stack.Count > 0)
            {
                var go = stack.Pop();
                result.Add(go);
                var kids = go.transformField.children;
                for (var i = kids.Count - 1; i >= 0; i--)
                {
                    if (set.Contains(kids[i].go))
                    {
                        stack.Push(kids[i].go);
                    }
                }
            }
            return result;
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (!go.IsLive || go.destroyed)
            {
                return;
            }
            var now = go.activeInHierarchy;
            if (now && !wasActive)
            {
                Activate(go);
            }
            else if (!now && wasActive)
            {
                Deactivate(go);
            }
        }

        private static void Activate(GameObject root)
        {
            foreach (var go in Subtree(root, true))
            {
                foreach (var c in go.components.ToArray())
                {
                    if (!go.activeInHierarchy || go.destroyed)
                    {
                        break;
                    }
                    if (c is MonoBehaviour mb && !mb.destroyed)
                    {
                        if (!mb.awoken)
                        {
                            mb.awoken = true;
                            Messages.Call(mb, "Awake");
                        }
                        EnableBehaviour(mb);
                    }
                }
            }
        }

        private static void EnableBehaviour(MonoBehaviour mb)
        {
            if (mb.enableCalled || !mb.enabled || mb.destroyed || !mb.go.activeInHierarchy)
            {
                return;
            }
            mb.enableCalled = true;
            Messages.Call(mb, "OnEnable");
            if (!mb.started && !mb.startQueued)
            {
                mb.startQueued = true;
                W.PendingStart.Add(mb);
            }
        }

        private static void DisableBehaviour(MonoBehaviour mb)
        {
            if (mb.enableCalled)
            {
                mb.enableCalled = false;
                Messages.Call(mb, "OnDisable");
            }
        }

        private static void Deactivate(GameObject root)
        {
            foreach (var go in Subtree(root, true))
            {
                foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
                {
                    DisableBehaviour(mb);
                    Coroutines.Stop(mb, c => true);
                }
            }
        }

        internal static void BehaviourEnabledChanged(MonoBehaviour mb)
        {
            if (mb.go == null || !mb.go.IsLive || mb.destroyed || !mb.awoken || !mb.go.activeInHierarchy)
            {
                return;
            }
            if (mb.enabled)
            {
                EnableBehaviour(mb);
            }
            else
            {
                DisableBehaviour(mb);
            }
        }

        internal static void SetParent(Transform t, Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, t.parentField))
            {
                return;
            }
            if (parent != null && parent.IsChildOf(t))
            {
                Debug.LogError($"Can't make '{t.name}' a child of its own descendant '{parent.name}'.");
                return;
            }
            var go = t.go;
            var wasActive = go.activeInHierarchy;
            Vector3 pos = t.position, scale = t.lossyScale;
            var rot = t.rotation;
            var scene = t.root.go.sceneHandle;
            if (t.parentField != null)
            {
                RemoveRef(t.parentField.children, t);
            }
            else
            {
                RemoveRef(W.Roots, t);
            }
            // No OnTransformParentChanged or OnTransformChildrenChanged message is sent for the
            // move, unlike Unity.
            t.parentField = parent;
            if (parent != null)
            {
                parent.children.Add(t);
            }
            else
            {
                go.sceneHandle = scene;
                if (go.IsLive)
                {
                    W.Roots.Add(t);
                }
            }
            if (worldPositionStays)
            {
                t.position = pos;
                t.rotation = rot;
                t.localScale = parent == null ? scale : Transform.Divide(scale, parent.lossyScale);
            }
            ActiveChanged(go, wasActive);
        }

        // ---- components ----

        private static bool WantsRectTransform(Type type)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                if (t.Namespace == "UnityEngine.UI")
                {
                    return true;
                }
            }
            return Required(type).Contains(typeof(RectTransform));
        }

        private static IEnumerable<Type> Required(Type type)
        {
            // Only the first type of each RequireComponent attribute is read. Unity's attribute
            // can name up to three types and adds each of them.
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (r.m_Type0 != null)
                {
                    yield return r.m_Type0;
                }
            }
        }

        internal static Component AddComponent(GameObject go, Type type, bool messages)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError($"AddComponent asking for invalid type '{type?.Name}'.");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return type == typeof(RectTransform) ? EnsureRectTransform(go) : go.transformField;
            }
            if (WantsRectTransform(type))
            {
                EnsureRectTransform(go);
            }
            foreach (var req in Required(type))
            {
                if (go.GetComponent(req) == null)
                {
                    AddComponent(go, req, messages);
                }
            }
            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            catch (Exception e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
            c.go = go;
            go.components.Add(c);
            c.OnEngineAdded();
            if (go.IsLive && c is MonoBehaviour mb)
            {
                W.Behaviours.Add(mb);
                if (messages && go.activeInHierarchy)
                {
                    mb.awoken = true;
                    Messages.Call(mb, "Awake");
                    EnableBehaviour(mb);
                }
            }
            return c;
        }

        // Swaps a plain Transform for a RectTransform, keeping its place, values and children.
        internal static RectTransform EnsureRectTransform(GameObject go)
        {
            var old = go.transformField;
            if (old is RectTransform rt)
            {
                return rt;
            }
            rt = new RectTransform { go = go, localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
            rt.parentField = old.parentField;
            var siblings = old.parentField != null ? old.parentField.children : W.Roots;
            var index = IndexOfRef(siblings, old);
            if (index >= 0)
            {
                siblings[index] = rt;
            }
            foreach (var child in old.children)
            {
                child.parentField = rt;
                rt.children.Add(child);
            }
            go.components[IndexOfRef(go.components, old)] = rt;
            go.transformField = rt;
            old.destroyed = true;
            return rt;
        }

        // ---- destroying ----

        internal static void Destroy(Object obj, float delay)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
                return;
            }
            W.Destroys.Add((obj, delay > 0f ? Time.Now + delay : double.MinValue));
        }

        private static void RunDestroys()
        {
            for (var pass = 0; pass < 16; pass++)
            {
                var due = W.Destroys.Where(d => d.due <= Time.Now + 1e-5).ToList();
                if (due.Count == 0)
                {
                    return;
                }
                W.Destroys.RemoveAll(d => d.due <= Time.Now + 1e-5);
                foreach (var d in due)
                {
                    DestroyNow(d.obj);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj) || obj.dying)
            {
                return;
            }
            obj.dying = true;
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
                    break;
                case Component c:
                    DestroyComponent(c);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        private static void DestroyGameObject(GameObject root)
        {
            var all = Subtree(root, false);
            foreach (var go in all)
            {
                go.dying = true;
                go.components.ForEach(c => c.dying = true);
            }
            foreach (var go in all)
            {
                foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
                {
                    DisableBehaviour(mb);
                }
            }
            foreach (var go in all)
            {
                foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (mb.awoken && !mb.destroyed)
                    {
                        Messages.Call(mb, "OnDestroy");
                    }
                }
            }
            foreach (var go in all)
            {
                foreach (var c in go.components.ToArray())
                {
                    Remove(c);
                }
                go.destroyed = true;
            }
            var t = root.transformField;
            if (t.parentField != null)
            {
                RemoveRef(t.parentField.children, t);
            }
            else
            {
                RemoveRef(W.Roots, t);
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                DisableBehaviour(mb);
                if (mb.awoken)
                {
                    Messages.Call(mb, "OnDestroy");
                }
            }
            Remove(c);
            if (c.go != null)
            {
                RemoveRef(c.go.components, c);
            }
        }

        private static void Remove(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            if (c is MonoBehaviour mb)
            {
                Coroutines.Stop(mb, co => true);
                Invokes.Cancel(mb);
            }
            c.destroyed = true;
            try
            {
                c.OnEngineRemoved();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.go;
            if (go == null || !go.IsLive)
            {
                return;
            }
            if (go.transformField.parentField != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.sceneHandle = SceneManager.DontDestroyHandle;
        }
    }
}
