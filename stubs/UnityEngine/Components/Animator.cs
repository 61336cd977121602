// Stand-in for UnityEngine's Animator (engine stand-in; no Unity here): parameters and one-second states; there is no controller asset.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum AnimatorCullingMode
    {
        AlwaysAnimate = 0,
        CullUpdateTransforms = 1
    }

    public sealed class Animator : Behaviour
    {
        const float StateLength = 1f;

        static Type[] behaviourTypes;

        [NonSerialized] Dictionary<string, object> parameters = new Dictionary<string, object>();
        [NonSerialized] Dictionary<string, StateMachineBehaviour[]> behavioursByState = new Dictionary<string, StateMachineBehaviour[]>();
        [NonSerialized] string pendingState;
        [NonSerialized] int pendingLayer;
        [NonSerialized] float pendingTime;
        [NonSerialized] string stateName;
        [NonSerialized] int stateLayer;
        [NonSerialized] float stateTime;
        [NonSerialized] bool stateEnded;

        [field: NonSerialized]
        public float speed { get; set; } = 1f;

        /// <summary>
        /// Stored only and never read here, whereas Unity uses it to skip animating off-screen
        /// objects.
        /// </summary>
        public AnimatorCullingMode cullingMode { get; set; }

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return Get<bool>(name); }
        /// <summary>
        /// The trigger stays set here, and GetBool then reads it as true; Unity clears a trigger
        /// when a transition consumes it.
        /// </summary>
        public void SetTrigger(string name) { parameters[name] = true; }

        T Get<T>(string name)
        {
            object value;
            return parameters.TryGetValue(name, out value) && value is T ? (T)value : default(T);
        }

        // Takes effect at the next animator step. Without a normalized time, a state that is
        // still running goes on instead of restarting.
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            pendingState = stateName;
            pendingLayer = Math.Max(layer, 0);
            pendingTime = normalizedTime;
        }

        internal static void EngineStep()
        {
            float dt = Time.deltaTime;
            foreach (Animator animator in Object.FindObjectsOfType<Animator>())
            {
                if (animator.isActiveAndEnabled)
                {
                    animator.Step(dt);
                }
            }
        }

        void Step(float dt)
        {
            if (pendingState != null)
            {
                EnterPending();
                return;
            }
            if (stateName == null || stateEnded)
            {
                return;
            }
            stateTime += dt * speed;
            if (stateTime >= StateLength)
            {
                // A state ends once stateTime reaches one second, so at speed 2 after 0.5 s; it
                // then fires OnStateExit with no next state, while Unity calls it when a
                // transition leaves the state.
                stateEnded = true;
                Notify((b, info) => b.OnStateExit(this, info, stateLayer));
            }
            else
            {
                Notify((b, info) => b.OnStateUpdate(this, info, stateLayer));
            }
        }

        void EnterPending()
        {
            string name = pendingState;
            pendingState = null;
            bool restart = !float.IsNegativeInfinity(pendingTime);
            if (name == stateName && !stateEnded && !restart)
            {
                return;
            }
            if (stateName != null && !stateEnded)
            {
                Notify((b, info) => b.OnStateExit(this, info, stateLayer));
            }
            stateName = name;
            stateLayer = pendingLayer;
            stateTime = restart ? Mathf.Max(0f, pendingTime) * StateLength : 0f;
            stateEnded = false;
            Notify((b, info) => b.OnStateEnter(this, info, stateLayer));
        }

        void Notify(Action<StateMachineBehaviour, AnimatorStateInfo> call)
        {
            foreach (StateMachineBehaviour behaviour in BehavioursOf(stateName))
            {
                try
                {
                    // Unity passes the real state info; here every callback gets an empty default.
                    call(behaviour, default(AnimatorStateInfo));
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        // One instance of each StateMachineBehaviour type, its enum fields set to the value named
        // like the state (ignoring case) where there is one.
        StateMachineBehaviour[] BehavioursOf(string state)
        {
            StateMachineBehaviour[] behaviours;
            if (!behavioursByState.TryGetValue(state, out behaviours))
            {
                // Every non-abstract StateMachineBehaviour type in the loaded assemblies is
                // attached to every state, unlike Unity, where behaviours belong to states in the
                // controller.
                behaviours = BehaviourTypes().Select(t => CreateBehaviour(t, state)).ToArray();
                behavioursByState[state] = behaviours;
            }
            return behaviours;
        }

        static StateMachineBehaviour CreateBehaviour(Type type, string state)
        {
            var behaviour = (StateMachineBehaviour)ScriptableObject.CreateInstance(type);
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!field.FieldType.IsEnum)
                {
                    continue;
                }
                string match = Enum.GetNames(field.FieldType).FirstOrDefault(n => string.Equals(n, state, StringComparison.OrdinalIgnoreCase));
                if (match != null)
                {
                    field.SetValue(behaviour, Enum.Parse(field.FieldType, match));
                }
            }
            return behaviour;
        }

        static Type[] BehaviourTypes()
        {
            if (behaviourTypes == null)
            {
                behaviourTypes = AppDomain.CurrentDomain.GetAssemblies()
                    .Where(a => !a.IsDynamic)
                    .SelectMany(LoadableTypes)
                    .Where(t => t.IsSubclassOf(typeof(StateMachineBehaviour)) && !t.IsAbstract)
                    .OrderBy(t => t.FullName, StringComparer.Ordinal)
                    .ToArray();
            }
            return behaviourTypes;
        }

        static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
    }
}
