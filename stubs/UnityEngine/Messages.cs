// Stand-in for Unity's message dispatch: methods found by name on scripts (any access level), SendMessage, Invoke timers (engine stand-in; no Unity here).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> byCount = new Dictionary<(Type, string, int), MethodInfo>();

        // The methods of that name, the most derived declaration for each parameter count first.
        private static MethodInfo[] Methods(Type type, string name)
        {
            if (!cache.TryGetValue((type, name), out var found))
            {
                var list = new List<MethodInfo>();
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (var m in t.GetMethods(Flags))
                    {
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
                        {
                            list.Add(m);
                        }
                    }
                }
                found = list.ToArray();
                cache[(type, name)] = found;
            }
            return found;
        }

        private static MethodInfo Find(Type type, string name, int paramCount)
        {
            if (!byCount.TryGetValue((type, name, paramCount), out var found))
            {
                found = Array.Find(Methods(type, name), m => m.GetParameters().Length == paramCount);
                byCount[(type, name, paramCount)] = found;
            }
            return found;
        }

        internal static bool Has(object target, string name) => Find(target.GetType(), name, 0) != null;

        private static object Invoke(MethodInfo m, object target, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        // Calls a lifecycle message without arguments; returns what it returned (Start may be a coroutine).
        internal static object Call(object target, string name)
        {
            var m = Find(target.GetType(), name, 0);
            return m == null ? null : Invoke(m, target, null);
        }

        internal static void Call(object target, string name, object arg)
        {
            var m = Find(target.GetType(), name, 1);
            if (m != null)
            {
                Invoke(m, target, new[] { arg });
            }
        }

        // A method taking the value (or nothing), for SendMessage.
        private static MethodInfo ForArgument(Type type, string name, object value, out bool passValue)
        {
            foreach (var m in Methods(type, name))
            {
                var ps = m.GetParameters();
                if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
                {
                    passValue = true;
                    return m;
                }
            }
            passValue = false;
            return Find(type, name, 0);
        }

        internal static void Send(IEnumerable<GameObject> targets, string name, object value, SendMessageOptions options)
        {
            var received = false;
            foreach (var go in targets)
            {
                if (go.destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (var c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour) || c.destroyed)
                    {
                        continue;
                    }
                    var m = ForArgument(c.GetType(), name, value, out var pass);
                    if (m != null)
                    {
                        received = true;
                        Invoke(m, c, pass ? new[] { value } : null);
                    }
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError($"SendMessage {name} has no receiver!");
            }
        }
    }

    // Invoke / InvokeRepeating timers, in game time; they fire while the object lives, active or not.
    internal static class Invokes
    {
        internal sealed class Entry
        {
            internal MonoBehaviour Owner;
            internal string Method;
            internal double Due;
            internal float Repeat;
            internal bool Cancelled;
        }

        internal static void Add(MonoBehaviour owner, string method, float delay, float repeat)
        {
            Engine.W.Invokes.Add(new Entry { Owner = owner, Method = method, Due = Time.Now + Math.Max(0f, delay), Repeat = repeat });
        }

        internal static void Cancel(MonoBehaviour owner)
        {
            foreach (var e in Engine.W.Invokes)
            {
                if (e.Owner == (object)owner)
                {
                    e.Cancelled = true;
                }
            }
        }

        internal static void Run()
        {
            var list = Engine.W.Invokes;
            foreach (var e in list.ToArray())
            {
                if (e.Cancelled || e.Owner.destroyed)
                {
                    e.Cancelled = true;
                    continue;
                }
                if (Time.Now < e.Due - 1e-5)
                {
                    continue;
                }
                if (e.Repeat > 0f)
                {
                    e.Due += e.Repeat;
                }
                else
                {
                    e.Cancelled = true;
                }
                if (!Messages.Has(e.Owner, e.Method))
                {
                    Debug.LogError($"Trying to Invoke method: {e.Owner.GetType().Name}.{e.Method} couldn't be called.");
                    continue;
                }
                Messages.Call(e.Owner, e.Method);
            }
            list.RemoveAll(e => e.Cancelled);
        }
    }
}
