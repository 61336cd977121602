// Stand-in for UnityEngine.SceneManagement: a scene is a blank live object of the script named like the scene (engine stand-in; no Unity here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public static class SceneManager
    {
        internal const int DontDestroyHandle = -1;

        internal sealed class SceneInfo
        {
            internal int Handle;
            internal string Name;
        }

        internal static SceneInfo InfoOf(int handle) => Engine.W.Scenes.Find(s => s.Handle == handle);

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            var type = SceneType(sceneName);
            if (type != null)
            {
                // In this stub the old scene's objects are destroyed and the new scene is built
                // within this call, whereas Unity's LoadScene does not load immediately but in the
                // next frame.
                Load(sceneName, type, mode);
            }
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var type = SceneType(sceneName);
            return type == null ? null : Queue(() => Load(sceneName, type, mode));
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var info = Engine.W.Scenes.Find(s => s.Name == sceneName);
            if (info == null)
            {
                Debug.LogError($"Scene '{sceneName}' is not loaded and can't be unloaded.");
                return null;
            }
            return Queue(() => Unload(info));
        }

        // The loaded assemblies and the others beside the program (the game's may not be loaded yet), framework aside.
        private static IEnumerable<Assembly> Assemblies()
        {
            var seen = new HashSet<string>();
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (seen.Add(asm.GetName().Name) && !IsFramework(asm.GetName().Name))
                {
                    yield return asm;
                }
            }
            foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                Assembly asm = null;
                try
                {
                    var name = AssemblyName.GetAssemblyName(file);
                    if (seen.Add(name.Name) && !IsFramework(name.Name))
                    {
                        asm = Assembly.Load(name);
                    }
                }
                catch (Exception)
                {
                }
                if (asm != null)
                {
                    yield return asm;
                }
            }
        }

        private static bool IsFramework(string name) => name.StartsWith("System", StringComparison.Ordinal) || name.StartsWith("Microsoft", StringComparison.Ordinal);

        // The MonoBehaviour whose class name is the scene's name.
        private static Type SceneType(string sceneName)
        {
            foreach (var asm in Assemblies())
            {
                Type[] types;
                try
                {
                    types = asm.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                var found = types.FirstOrDefault(t => t.Name == sceneName && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract);
                if (found != null)
                {
                    return found;
                }
            }
            Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has no script of that name.");
            return null;
        }

        private static void Load(string sceneName, Type type, LoadSceneMode mode)
        {
            var w = Engine.W;
            if (mode == LoadSceneMode.Single)
            {
                foreach (var root in w.Roots.ToArray())
                {
                    if (root.go.sceneHandle != DontDestroyHandle)
                    {
                        Engine.DestroyNow(root.go);
                    }
                }
                w.Scenes.Clear();
            }
            var info = new SceneInfo { Handle = w.NextSceneHandle++, Name = sceneName };
            w.Scenes.Add(info);
            if (mode == LoadSceneMode.Single || InfoOf(w.ActiveScene) == null)
            {
                w.ActiveScene = info.Handle;
            }
            var built = AssetLoader.Build(type, sceneName, false);
            var go = (built as Component)?.gameObject;
            if (go != null)
            {
                Engine.MakeLive(go, info.Handle);
            }
        }

        /// <summary>
        /// Unloading the only loaded scene runs here and leaves no active scene (handle 0), whereas
        /// Unity refuses to unload the last loaded scene and logs an error.
        /// </summary>
        private static void Unload(SceneInfo info)
        {
            var w = Engine.W;
            foreach (var root in w.Roots.ToArray())
            {
                if (root.go.sceneHandle == info.Handle)
                {
                    Engine.DestroyNow(root.go);
                }
            }
            w.Scenes.Remove(info);
            if (w.ActiveScene == info.Handle)
            {
                w.ActiveScene = w.Scenes.Count > 0 ? w.Scenes[0].Handle : 0;
            }
        }

        private static AsyncOperation Queue(Action action)
        {
            var op = new AsyncOperation(action);
            Engine.W.Operations.Add(op);
            return op;
        }

        // Operations finish in the frame after they were asked for.
        internal static void RunOperations()
        {
            var ops = Engine.W.Operations;
            foreach (var op in ops.ToArray())
            {
                if (op.startFrame < Time.frameCount)
                {
                    ops.Remove(op);
                    op.Complete();
                }
            }
        }
    }
}
