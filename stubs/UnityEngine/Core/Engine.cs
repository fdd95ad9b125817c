/* Stand-in for the Unity engine (UnityEngine): internal object registry, message calling, lifecycle, destruction and cloning. */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Finds engine messages by name at any access level on the most derived declaring type.</summary>
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(object) };

        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            if (cache.TryGetValue((type, name, argCount), out var found)) return found;
            for (var t = type; found == null && t != null && !engineBases.Contains(t); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argCount);
            return cache[(type, name, argCount)] = found;
        }

        /// <summary>Calls the message if the component declares it; an IEnumerator result runs as a coroutine; exceptions are logged.</summary>
        internal static bool Call(Component c, string name, params object[] args)
        {
            var m = Find(c.GetType(), name, args.Length);
            if (m == null) return false;
            try
            {
                if (m.Invoke(c, args) is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<(Object obj, double due)> pendingDestroys = new List<(Object, double)>();
        internal static GameObject constructingOwner;
        static readonly Assembly engineAssembly = typeof(Object).Assembly;

        internal static Component Create(Type type, GameObject owner)
        {
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) throw new ArgumentException($"Can't add component of type {type}");
            var previous = constructingOwner;
            constructingOwner = owner;
            try
            {
                var c = (Component)Activator.CreateInstance(type, true);
                if (!IsEngineType(type)) FillSerializedDefaults(c, type, 0);
                return c;
            }
            finally { constructingOwner = previous; }
        }

        internal static void Register(Component c) { if (!(c is Transform)) components.Add(c); }

        /// <summary>Brings a component in line with its object's activity: Awake once, then OnEnable/OnDisable.</summary>
        internal static void Activate(Component c)
        {
            if (c.destroyed || c.owner == null) return;
            if (!c.awoken && c.owner.activeInHierarchy)
            {
                c.awoken = true;
                Messages.Call(c, "Awake");
            }
            bool on = !c.destroyed && c.IsEnabled && c.owner.activeInHierarchy;
            if (on && !c.enabledCalled) { c.enabledCalled = true; Messages.Call(c, "OnEnable"); }
            else if (!on && c.enabledCalled) { c.enabledCalled = false; Messages.Call(c, "OnDisable"); }
        }

        /// <summary>The object's activeInHierarchy changed: update it and its active children; deactivation stops coroutines.</summary>
        internal static void ActiveChanged(GameObject go, bool activating)
        {
            foreach (var c in go.components.ToArray())
            {
                if (activating != go.activeInHierarchy) return;
                Activate(c);
                if (!activating && c is MonoBehaviour mb) Coroutines.Stop(mb, _ => true);
            }
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf && !child.gameObject.destroyed) ActiveChanged(child.gameObject, activating);
        }

        internal static void DestroyNow(Object o)
        {
            if (Object.IsNull(o) || o.destroying) return;
            o.destroying = true;
            if (o is GameObject go)
            {
                if (go.activeSelf && (go.transform.parent == null || go.transform.parent.gameObject.activeInHierarchy))
                    ActiveChanged(go, false);
                DestroyTree(go);
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (o is Transform)
            {
                o.destroying = false;
                Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
            }
            else if (o is Component c)
            {
                if (c.enabledCalled) { c.enabledCalled = false; Messages.Call(c, "OnDisable"); }
                EndComponent(c);
                c.owner?.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            go.destroying = true;
            foreach (var c in go.components.ToArray()) EndComponent(c);
            foreach (var child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            go.destroyed = true;
            gameObjects.Remove(go);
        }

        static void EndComponent(Component c)
        {
            if (c.destroyed) return;
            if (c.awoken) Messages.Call(c, "OnDestroy");
            if (c is MonoBehaviour mb) { Coroutines.Stop(mb, _ => true); Invokes.Cancel(mb); }
            c.destroyed = true;
        }

        internal static void RunDestroys()
        {
            var due = pendingDestroys.Where(p => p.due <= Time.now + 1e-6).ToList();
            pendingDestroys.RemoveAll(p => p.due <= Time.now + 1e-6);
            foreach (var p in due) DestroyNow(p.obj);
        }

        // ---- frame phases ----

        internal static void StartPending()
        {
            for (int round = 0; round < 100; round++)
            {
                var pending = components.Where(c => !c.started && CanRun(c)).ToList();
                if (pending.Count == 0) return;
                foreach (var c in pending)
                {
                    if (c.started || !CanRun(c)) continue;
                    c.started = true;
                    Messages.Call(c, "Start");
                }
            }
        }

        /// <summary>
        /// Each message is called once per frame for every started component that can run, so
        /// FixedUpdate runs exactly once per Frame, with that frame's deltaTime. Unity calls
        /// FixedUpdate zero or more times per frame on a fixed timestep.
        /// </summary>
        internal static void Each(string message)
        {
            components.RemoveAll(c => c.destroyed);
            foreach (var c in components.ToArray())
                if (c.started && CanRun(c) && Messages.Find(c.GetType(), message, 0) != null) Messages.Call(c, message);
        }

        static bool CanRun(Component c) => c.awoken && !c.destroyed && c.IsEnabled && c.owner.activeInHierarchy;

        internal static void Clear()
        {
            foreach (var go in gameObjects.Where(g => g.transform.parent == null).ToArray()) DestroyNow(go);
            gameObjects.Clear();
            components.Clear();
            pendingDestroys.Clear();
            Coroutines.running.Clear();
            Invokes.list.Clear();
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // MemberwiseClone copies every field, serialized or not, and the copy shares its
                // lists, arrays and class instances with the original. Unity's Instantiate of such
                // an object copies only serialized fields, and the copy gets its own lists and
                // nested serializable objects.
                var copy = original.CloneShallow();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component from, Component to)>();
            var clone = CloneTree(source, map, pairs);
            clone.name = source.name + "(Clone)";
            Transform st = source.transform, ct = clone.transform;
            ct.Attach(parent);
            parent?.children.Add(ct);
            if (parent == null) { ct.position = st.position; ct.rotation = st.rotation; }
            foreach (var (from, to) in pairs) CopyFields(from, to, from.GetType(), map, 0);
            if (clone.activeInHierarchy) ActiveChanged(clone, true);
            return original is Component ? map[original] : clone;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(source.name) { tag = source.tag };
            go.SetActiveSilently(source.activeSelf);
            map[source] = go;
            map[source.transform] = go.transform;
            var t = go.transform;
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            foreach (var c in source.components.ToArray())
            {
                if (c is Transform || c.destroyed) continue;
                var n = Create(c.GetType(), go);
                if (c is Behaviour b) ((Behaviour)n).SetEnabledSilently(b.enabled);
                go.components.Add(n);
                Register(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var child in source.transform.children.ToArray())
            {
                if (child.gameObject.destroyed) continue;
                var cc = CloneTree(child.gameObject, map, pairs);
                cc.transform.Attach(t);
                t.children.Add(cc.transform);
            }
            return go;
        }

        static bool IsEngineType(Type t) => t.Assembly == engineAssembly && t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
        static bool IsSerializedField(FieldInfo f, bool engine) =>
            !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType)
            && (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), true));
        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerializedField(f, IsEngineType(t))) yield return f;
        }

        /// <summary>A class the engine's serializer would build (a [Serializable] game class or an engine value holder such as UnityEvent).</summary>
        static bool IsSerializableClass(Type t) =>
            t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && t != typeof(string)
            && !t.IsArray && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            && (IsEngineType(t) || t.IsDefined(typeof(SerializableAttribute), false) && !t.Assembly.GetName().Name.StartsWith("System") && t.Assembly != typeof(object).Assembly);

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        /// <summary>Fills null serialized fields (strings, arrays, lists, serializable classes) as a scene or prefab would.</summary>
        static void FillSerializedDefaults(object target, Type type, int depth)
        {
            // Nested serializable classes are filled only down to depth 7, so eight levels in all.
            // Unity's serializer goes down to its depth limit of ten.
            if (depth > 7) return;
            foreach (var f in Fields(type))
            {
                if (f.GetValue(target) != null) continue;
                Type ft = f.FieldType;
                object value = null;
                if (ft == typeof(string)) value = "";
                else if (ft.IsArray && ft.GetArrayRank() == 1) value = Array.CreateInstance(ft.GetElementType(), 0);
                else if (IsList(ft)) value = Activator.CreateInstance(ft);
                else if (IsSerializableClass(ft))
                {
                    value = Activator.CreateInstance(ft, true);
                    if (!IsEngineType(ft)) FillSerializedDefaults(value, ft, depth + 1);
                }
                if (value != null) f.SetValue(target, value);
            }
        }

        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in Fields(type))
                if (TryCopy(f.GetValue(from), f.FieldType, map, depth, out var value)) f.SetValue(to, value);
        }

        static bool TryCopy(object value, Type declared, Dictionary<Object, Object> map, int depth, out object copy)
        {
            copy = value;
            switch (value)
            {
                case null: return true;
                case Object o: copy = map.TryGetValue(o, out var mapped) ? mapped : o; return true;
                case string _: return true;
                case Array a when a.Rank == 1:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) if (TryCopy(a.GetValue(i), null, map, depth, out var e)) array.SetValue(e, i);
                    copy = array;
                    return true;
                case IList list when IsList(value.GetType()):
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) newList.Add(TryCopy(item, null, map, depth, out var e) ? e : null);
                    copy = newList;
                    return true;
            }
            Type t = value.GetType();
            // A struct value is copied whole here, even its non-serialized fields and even when
            // the struct is not marked [Serializable]. Unity's Instantiate copies only serialized
            // data, so on a Unity clone those fields start at their defaults.
            if (t.IsValueType) return true;
            if (!IsSerializableClass(t) || depth > 7) return false;
            copy = Activator.CreateInstance(t, true);
            if (!IsEngineType(t)) CopyFields(value, copy, t, map, depth + 1);
            return true;
        }
    }
}
