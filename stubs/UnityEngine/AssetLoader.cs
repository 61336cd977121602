// The engine stand-in's asset side: blank objects built from a type (no scenes or prefabs exist) and Instantiate's cloning (stand-in only; no Unity here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class AssetLoader
    {
        private const int MaxDepth = 8;
        private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Assembly StubAssembly = typeof(Object).Assembly;
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        private static int building;

        // While building, GameObjects made by constructors are dormant too.
        internal static bool Building => building > 0;

        // ---- which fields Unity would serialize ----

        private static bool IsStub(Type t) => t.Assembly == StubAssembly;

        private static bool IsPlainSerializable(Type t)
        {
            return t.IsClass && !t.IsAbstract && !t.IsArray && HasSerializable(t) && !typeof(Object).IsAssignableFrom(t)
                && !typeof(Delegate).IsAssignableFrom(t) && !IsFramework(t);
        }

#pragma warning disable SYSLIB0050 // Unity's rules are the [Serializable] / [NonSerialized] flags.
        private static bool HasSerializable(Type t) => (t.Attributes & TypeAttributes.Serializable) != 0;

        private static bool IsNonSerialized(FieldInfo f) => (f.Attributes & FieldAttributes.NotSerialized) != 0;
#pragma warning restore SYSLIB0050

        private static bool IsFramework(Type t) => t.Namespace != null && t.Namespace.StartsWith("System", StringComparison.Ordinal);

        private static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        private static Type ElementType(Type t) => t.IsArray && t.GetArrayRank() == 1 ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;

        private static bool IsSerializableType(Type t, bool asElement = false)
        {
            // Decimal counts as serializable here, though Unity's serializer does not store
            // decimal fields.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            var element = ElementType(t);
            if (element != null)
            {
                return !asElement && IsSerializableType(element, true);
            }
            if (t.IsValueType)
            {
                return !t.IsGenericType && HasSerializable(t) && !IsFramework(t);
            }
            return IsPlainSerializable(t);
        }

        // Game types: Unity's rules. Stub types: every instance field but [NonSerialized], readonly and delegate ones.
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (!fieldCache.TryGetValue(type, out var found))
            {
                var list = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (var f in t.GetFields(Fields))
                    {
                        if (IsNonSerialized(f) || f.IsInitOnly || f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType))
                        {
                            continue;
                        }
                        if (IsStub(t) || ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializableType(f.FieldType)))
                        {
                            list.Add(f);
                        }
                    }
                }
                found = list.ToArray();
                fieldCache[type] = found;
            }
            return found;
        }

        // A new instance made with its constructor (null, logged, when the constructor throws).
        private static object New(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(t);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        // ---- blank objects ----

        // A blank object of that type: a GameObject carrying the component (whose serialized fields are
        // filled with blank objects), a shared ScriptableObject, or a named placeholder asset.
        public static Object Build(Type type, string name, bool live)
        {
            building++;
            Object result;
            try
            {
                result = BuildAsset(type, name);
            }
            finally
            {
                building--;
            }
            var go = result as GameObject ?? (result as Component)?.gameObject;
            if (live && go != null)
            {
                Engine.MakeLive(go, Engine.W.ActiveScene);
            }
            return result;
        }

        private static Object BuildAsset(Type type, string name)
        {
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                return NewGameObject(name, null);
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return NewGameObject(name, null).transform;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                return type.IsAbstract ? null : AttachFilled(NewGameObject(name, null), type, new List<object>(), 0);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                return type.IsAbstract ? null : Shared(type);
            }
            return Placeholder(type, name);
        }

        private static GameObject NewGameObject(string name, GameObject parent, bool rect = true)
        {
            var go = new GameObject(name, false, rect) { blank = true };
            if (parent != null)
            {
                go.transformField.parentField = parent.transformField;
                parent.transformField.children.Add(go.transformField);
            }
            return go;
        }

        private static Object Placeholder(Type type, string name)
        {
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type))
            {
                return null;
            }
            var o = (Object)New(type);
            if (o != null)
            {
                o.name = name;
            }
            return o;
        }

        // One instance per type in a world, filled as an asset of its own.
        private static ScriptableObject Shared(Type type)
        {
            var shared = Engine.W.SharedAssets;
            if (!shared.TryGetValue(type, out var so))
            {
                so = (ScriptableObject)New(type);
                shared[type] = so;
                if (so != null)
                {
                    so.name = type.Name;
                    Fill(so, null, new List<object> { so }, 0);
                    FillListedIds(so);
                    AttachListed(so, new List<object> { so }, 0);
                }
            }
            return so;
        }

        // Resources/Data/StandInAssets.csv: what the inspector sets on assets and prefabs, a row a
        // field (Type,Field,Entries).
        private static string[][] listed;

        private static IEnumerable<(string[] cells, FieldInfo field)> Listed(Type type)
        {
            listed ??= (Resources.ReadText("Data/StandInAssets") ?? "").Split('\n').Skip(1)
                .Select(l => l.Trim().Split(',')).Where(c => c.Length == 3).ToArray();
            return listed.Where(c => c[0] == type.Name)
                .Select(c => (c, SerializedFields(type).FirstOrDefault(f => f.Name == c[1].Split('.')[0]))).Where(r => r.Item2 != null || r.c[1] == "");
        }

        // Entries "+Component": the field's object (of a component or an asset) also carries that
        // component, the game's or the engine's; with no field, a child object named after the
        // component does.
        private static void AttachListed(Object c, List<object> ancestors, int depth)
        {
            foreach (var (cells, field) in Listed(c.GetType()).Where(r => r.cells[2].StartsWith("+")))
            {
                var o = field == null ? NewGameObject(cells[2].Substring(1), (c as Component)?.gameObject) : field.GetValue(c) as Object;
                var go = o as GameObject ?? (o as Component)?.gameObject;
                if (go != null)
                {
                    AttachFilled(go, ComponentType(c.GetType(), cells[2].Substring(1)), ancestors, depth);
                }
            }
        }

        private static Type ComponentType(Type user, string name)
        {
            return user.Assembly.GetType(name) ?? StubAssembly.GetTypes().First(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
        }

        // The lists that the inspector fills: entries "101-140|150" give the IDs of a list field's
        // entries; each entry is a blank element with its first int field set to its ID, its objects
        // named after the asset and the ID (Zombie101).
        private static void FillListedIds(ScriptableObject so)
        {
            foreach (var (cells, field) in Listed(so.GetType()).Where(r => r.field != null && char.IsDigit(r.cells[2][0])))
            {
                var element = ElementType(field.FieldType);
                if (element == null)
                {
                    continue;
                }
                var idField = SerializedFields(element).First(f => f.FieldType == typeof(int));
                var items = new List<object>();
                foreach (var id in Numbers(cells[2]))
                {
                    var item = Value(element, field.Name, null, null, new List<object> { so }, 1);
                    idField.SetValue(item, id);
                    foreach (var f in SerializedFields(element).Where(f => typeof(Object).IsAssignableFrom(f.FieldType)))
                    {
                        var o = f.GetValue(item) as Object;
                        var named = (o as Component)?.gameObject ?? o;
                        if (named != null)
                        {
                            named.name = so.GetType().Name.Replace("Elements", "") + id;
                        }
                    }
                    AttachToListed(element, item, id);
                    items.Add(item);
                }
                field.SetValue(so, MakeCollection(field.FieldType, element, items));
            }
        }

        // The numbers that entries such as "101-140|150" give.
        private static IEnumerable<int> Numbers(string ranges) =>
            ranges.Split('|').Select(r => r.Split('-').Select(int.Parse).ToArray()).SelectMany(e => Enumerable.Range(e[0], e[e.Length - 1] - e[0] + 1));

        // Rows "Element,Field,101-140|150+Comp+Comp" on a list's element type: the field's object of the
        // entries with those IDs carries those components (the game's, or the engine's by name).
        private static void AttachToListed(Type element, object item, int id)
        {
            foreach (var (cells, field) in Listed(element).Where(r => r.cells[2].Contains('+') && !r.cells[2].StartsWith("+")))
            {
                var parts = cells[2].Split('+');
                var o = field.GetValue(item) as Object;
                var go = o as GameObject ?? (o as Component)?.gameObject;
                if (go == null || !Numbers(parts[0]).Contains(id))
                {
                    continue;
                }
                foreach (var name in parts.Skip(1))
                {
                    AttachFilled(go, ComponentType(element, name), new List<object>(), 1);
                }
            }
        }

        // Adds the component (and those it requires) and fills the serialized fields of the new ones.
        private static Component AttachFilled(GameObject go, Type type, List<object> ancestors, int depth)
        {
            var before = go.components.Count;
            var c = Engine.AddComponent(go, type, false);
            foreach (var added in go.components.Skip(before).ToArray())
            {
                Fill(added, go, new List<object>(ancestors) { added }, depth + 1);
                AttachListed(added, ancestors, depth + 1);
            }
            return c;
        }

        private static void Fill(object target, GameObject owner, List<object> ancestors, int depth)
        {
            var rows = Listed(target.GetType()).ToList();
            foreach (var f in SerializedFields(target.GetType()))
            {
                // Entries "xN": the list field has N blank elements.
                var count = rows.Where(r => r.field == f && r.cells[2].StartsWith("x")).Select(r => r.cells[2].Substring(1)).FirstOrDefault();
                if (count != null)
                {
                    var element = ElementType(f.FieldType);
                    f.SetValue(target, MakeCollection(f.FieldType, element, Enumerable.Range(0, int.Parse(count))
                        .Select(i => Value(element, f.Name, null, owner, ancestors, depth)).ToList()));
                }
                else if (!IsStub(f.DeclaringType))
                {
                    f.SetValue(target, Value(f.FieldType, f.Name, f.GetValue(target), owner, ancestors, depth));
                }
            }
            // Entries "=Path": the field (a dotted path) is joined to an object elsewhere in the
            // scene; the path starts at a field of this object, or at the component so named that
            // this object is built inside of (Scene_Lobby.NewbieButton); a number picks a list entry.
            foreach (var (cells, _) in rows.Where(r => r.cells[2].StartsWith("=")))
            {
                var from = cells[2].Substring(1).Split('.');
                var own = SerializedFields(target.GetType()).Any(f => f.Name == from[0]);
                var root = own ? target : ancestors.LastOrDefault(a => a.GetType().Name == from[0]);
                if (root == null)
                {
                    continue; // built inside another scene, where that path is not
                }
                var source = from.Skip(own ? 0 : 1).Aggregate(root, Step);
                var to = cells[1].Split('.');
                var holder = to.Take(to.Length - 1).Aggregate(target, Step);
                var field = SerializedFields(holder.GetType()).First(f => f.Name == to[to.Length - 1]);
                if (!field.FieldType.IsInstanceOfType(source))
                {
                    source = ((source as Component)?.gameObject ?? source as GameObject)?.GetComponent(field.FieldType);
                }
                field.SetValue(holder, source);
            }
            // Entries "/": the field's object, or each of its list's, sits in a holder object of its own.
            foreach (var (_, field) in rows.Where(r => r.cells[2] == "/"))
            {
                foreach (var held in Each(field.GetValue(target)).Where(t => t != null))
                {
                    MoveUnder(held, NewGameObject(held.go.name + "Holder", held.parentField?.go).transformField);
                }
            }
            // Entries "^": the field's object sits beside its owner instead of inside it.
            foreach (var (_, field) in rows.Where(r => r.cells[2] == "^"))
            {
                var moved = TransformOf(field.GetValue(target));
                var parent = owner?.transformField.parentField;
                if (moved != null && parent != null)
                {
                    MoveUnder(moved, parent);
                }
            }
            // Entries "<Field": the field's object, or each of its list's, sits inside the object of that
            // field of its owner.
            foreach (var (cells, field) in rows.Where(r => r.cells[2].StartsWith("<")))
            {
                var into = TransformOf(Step(target, cells[2].Substring(1)));
                foreach (var moved in Each(field.GetValue(target)).Where(t => t != null && into != null))
                {
                    MoveUnder(moved, into);
                }
            }
            // Entries of numbers on an int, or a list of ints, at a dotted path (a number picks a list
            // entry): its value, or its values ("80601-80603|80610").
            foreach (var (cells, _) in rows.Where(r => char.IsDigit(r.cells[2][0]) && !r.cells[2].Contains('+')))
            {
                var to = cells[1].Split('.');
                var holder = to.Take(to.Length - 1).Aggregate(target, Step);
                var field = SerializedFields(holder.GetType()).First(f => f.Name == to[to.Length - 1]);
                var values = Numbers(cells[2]).Cast<object>().ToList();
                if (field.FieldType == typeof(int))
                {
                    field.SetValue(holder, values[0]);
                }
                else if (ElementType(field.FieldType) == typeof(int))
                {
                    field.SetValue(holder, MakeCollection(field.FieldType, typeof(int), values));
                }
            }
        }

        private static IEnumerable<Transform> Each(object value) =>
            (value is IEnumerable list ? list.Cast<object>() : new[] { value }).Select(TransformOf);

        private static Transform TransformOf(object o) => (o as Component)?.transform ?? (o as GameObject)?.transform;

        // Moves a transform of an object still being built (not live yet) under another parent.
        private static void MoveUnder(Transform t, Transform parent)
        {
            t.parentField?.children.Remove(t);
            t.parentField = parent;
            parent.children.Add(t);
        }

        private static object Step(object o, string name) =>
            int.TryParse(name, out var i) ? ((IList)o)[i] : SerializedFields(o.GetType()).First(f => f.Name == name).GetValue(o);

        private static object Value(Type type, string name, object current, GameObject owner, List<object> ancestors, int depth)
        {
            if (type == typeof(string))
            {
                return current ?? "";
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(decimal))
            {
                return current;
            }
            var element = ElementType(type);
            if (element != null)
            {
                return Collection(type, element, name, current, owner, ancestors, depth);
            }
            if (type.IsValueType)
            {
                if (!IsStub(type))
                {
                    Fill(current, owner, ancestors, depth);
                }
                return current;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return EngineObject(type, name, owner, ancestors, depth);
            }
            if (!IsPlainSerializable(type))
            {
                return current;
            }
            var ancestor = ancestors.LastOrDefault(a => type.IsInstanceOfType(a));
            if (ancestor != null || depth >= MaxDepth)
            {
                return ancestor ?? current;
            }
            var instance = current ?? New(type);
            if (instance != null)
            {
                Fill(instance, owner, new List<object>(ancestors) { instance }, depth + 1);
            }
            return instance;
        }

        private static bool Buildable(Type t) => (typeof(Object).IsAssignableFrom(t) || IsPlainSerializable(t)) && !t.IsAbstract;

        // One element for each value of the element type's first enum field (set to that value), else 4.
        private static object Collection(Type type, Type element, string name, object current, GameObject owner, List<object> ancestors, int depth)
        {
            var items = new List<object>();
            if (Buildable(element))
            {
                var key = typeof(Object).IsAssignableFrom(element) && !typeof(Component).IsAssignableFrom(element) && !typeof(ScriptableObject).IsAssignableFrom(element)
                    ? null
                    : SerializedFields(element).FirstOrDefault(f => f.FieldType.IsEnum && !IsStub(f.DeclaringType));
                var values = key != null ? Enum.GetValues(key.FieldType) : null;
                var count = values?.Length ?? 4;
                for (var i = 0; i < count; i++)
                {
                    var item = Value(element, name, null, owner, ancestors, depth);
                    if (key != null && item != null && !ancestors.Exists(a => ReferenceEquals(a, item)) && !(item is ScriptableObject))
                    {
                        key.SetValue(item, values.GetValue(i));
                    }
                    items.Add(item);
                }
            }
            else if (current != null)
            {
                return current;
            }
            return MakeCollection(type, element, items);
        }

        private static object MakeCollection(Type type, Type element, List<object> items)
        {
            if (type.IsArray)
            {
                var array = Array.CreateInstance(element, items.Count);
                for (var i = 0; i < items.Count; i++)
                {
                    array.SetValue(items[i], i);
                }
                return array;
            }
            var list = (IList)Activator.CreateInstance(type);
            foreach (var item in items)
            {
                list.Add(item);
            }
            return list;
        }

        private static object EngineObject(Type type, string name, GameObject owner, List<object> ancestors, int depth)
        {
            if (type.IsAbstract || type == typeof(Object) || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour))
            {
                return null;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                return Shared(type);
            }
            var isGo = type == typeof(GameObject);
            if (!isGo && !typeof(Component).IsAssignableFrom(type))
            {
                return type == typeof(TextAsset) ? new TextAsset(new byte[0]) { name = name } : Placeholder(type, name);
            }
            if (!isGo && !typeof(Transform).IsAssignableFrom(type))
            {
                var existing = Ancestor(type, owner, ancestors);
                if (existing != null)
                {
                    return existing;
                }
            }
            if (depth >= MaxDepth)
            {
                return null;
            }
            var child = NewGameObject(name, owner);
            if (isGo)
            {
                return child;
            }
            return typeof(Transform).IsAssignableFrom(type) ? (object)child.transformField : AttachFilled(child, type, ancestors, depth);
        }

        // The nearest component of that type on the objects this build is inside of.
        private static object Ancestor(Type type, GameObject owner, List<object> ancestors)
        {
            for (var t = owner?.transformField; t != null; t = t.parentField)
            {
                var c = t.go.components.FirstOrDefault(type.IsInstanceOfType);
                if (c != null)
                {
                    return c;
                }
            }
            return ancestors.LastOrDefault(type.IsInstanceOfType);
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var copy = (Object)New(original.GetType()) ?? throw new InvalidOperationException($"{original.GetType().Name} can't be made.");
                CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var clone = CloneTree(source, null, map);
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map, 0);
                }
            }
            foreach (var c in map.Values.OfType<Component>().Where(c => !(c is Transform)))
            {
                c.OnEngineAdded();
            }
            clone.name = source.name + "(Clone)";
            // The clone is a root that keeps the original's world position, rotation and scale.
            var t = clone.transformField;
            t.position = source.transformField.position;
            t.rotation = source.transformField.rotation;
            t.localScale = source.transformField.lossyScale;
            Engine.MakeLive(clone, Engine.W.ActiveScene);
            return original is Component ? (Object)map[original] : clone;
        }

        private static GameObject CloneTree(GameObject source, GameObject parent, Dictionary<object, object> map)
        {
            var go = NewGameObject(source.name, parent, source.transformField is RectTransform);
            go.activeSelfField = source.activeSelfField;
            go.blank = source.blank;
            go.tag = source.tag;
            go.layer = source.layer;
            map[source] = go;
            map[source.transformField] = go.transformField;
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                var copy = (Component)New(c.GetType());
                if (copy == null)
                {
                    continue;
                }
                copy.go = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in source.transformField.children)
            {
                if (!child.go.destroyed)
                {
                    CloneTree(child.go, go, map);
                }
            }
            return go;
        }

        private static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            foreach (var f in SerializedFields(from.GetType()))
            {
                f.SetValue(to, Copy(f.GetValue(from), map, depth));
            }
        }

        // Deep copies of serializable classes, arrays and lists; engine objects inside the clone remapped.
        private static object Copy(object value, Dictionary<object, object> map, int depth)
        {
            // A null string or serializable-class field stays null in the clone. Unity stores
            // neither as null, so its clone gets an empty string or a new instance.
            if (value == null || value is string)
            {
                return value;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out var mapped) ? mapped : o;
            }
            var type = value.GetType();
            // Past depth 10 the value is shared with the original rather than copied, while
            // Unity's serializer stops at its depth limit of 10 and keeps no deeper levels.
            if (type.IsPrimitive || type.IsEnum || depth > 10)
            {
                return value;
            }
            var element = ElementType(type);
            if (element != null)
            {
                var items = new List<object>();
                foreach (var item in (IEnumerable)value)
                {
                    items.Add(Copy(item, map, depth + 1));
                }
                return MakeCollection(type, element, items);
            }
            if (type.IsValueType)
            {
                if (!IsStub(type))
                {
                    CopyFields(value, value, map, depth + 1);
                }
                return value;
            }
            if (!IsPlainSerializable(type))
            {
                return value;
            }
            var copy = New(type);
            if (copy != null)
            {
                CopyFields(value, copy, map, depth + 1);
            }
            return copy;
        }
    }
}
