// Stand-in for Unity's object model: Object (the null rule, Instantiate, Destroy, Find), GameObject,
// Component, Behaviour and MonoBehaviour, plus the serialization rules Unity applies to scripts
// (defaults for null fields, and what Instantiate copies).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        internal readonly int _id = ++s_NextId;
        internal string _name = "";
        internal bool _destroyed;
        public HideFlags hideFlags;

        public string name
        {
            get { return this is Component c && !ReferenceEquals(c._go, null) ? c._go._name : _name; }
            set { if (this is Component c && !ReferenceEquals(c._go, null)) c._go._name = value; else _name = value; }
        }

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o._destroyed;

        // Unity's null rule: a destroyed object equals null and converts to false.
        public static bool operator ==(Object a, Object b) => Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive(this);
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        /// <summary>Destroyed at the end of the current frame.</summary>
        public static void Destroy(Object obj) => EngineLoop.DestroyLater(obj);
        public static void DestroyImmediate(Object obj) => EngineLoop.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // This stub marks the root of whatever hierarchy the object sits in, unlike Unity,
            // which applies DontDestroyOnLoad only to root objects (or components on them) and
            // gives a warning for a child.
            if (!ReferenceEquals(go, null))
                go.transform.root.gameObject._dontDestroy = true;
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Serialization.Instantiate(original, parent);

        /// <summary>The first component of the type on an active object, or null.</summary>
        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in EngineLoop.objects)
                if (!go._destroyed && go.activeInHierarchy)
                    foreach (Component c in go._components)
                        if (!c._destroyed && type.IsInstanceOfType(c))
                            return c;
            return null;
        }

        /// <summary>Every component of the type, on active objects only unless includeInactive.</summary>
        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in EngineLoop.objects)
            {
                if (go._destroyed || (!includeInactive && !go.activeInHierarchy))
                    continue;
                if (go is T g)
                    found.Add(g);
                foreach (Component c in go._components)
                    if (!c._destroyed && c is T t)
                        found.Add(t);
            }
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal bool _activeSelf = true;
        internal bool _activeRecorded;   // the activeInHierarchy that messages were last sent for
        internal bool _dontDestroy;      // on a root: survives scene switches
        internal string _tag = "Untagged";
        internal readonly List<Component> _components = new List<Component>();
        internal readonly Transform _transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, !EngineLoop.loading) { }

        internal GameObject(string name, bool activeRecorded)
        {
            _name = name;
            _activeRecorded = activeRecorded;
            _transform = new Transform { _go = this };
            _components.Add(_transform);
            EngineLoop.Register(this);
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag in this stub, unlike Unity, which throws when the tag is
        /// not defined in the project's tag list; CompareTag likewise just compares strings.
        /// </summary>
        public string tag { get => _tag; set => _tag = value; }
        public bool CompareTag(string tag) => _tag == tag;
        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy
        {
            get
            {
                if (_destroyed) return false;
                for (Transform t = _transform; !ReferenceEquals(t, null); t = t._parent)
                    if (!t._go._activeSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (_destroyed || _activeSelf == value) return;
            _activeSelf = value;
            EngineLoop.Sync(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            if (c is MonoBehaviour mb)
            {
                Serialization.ApplyDefaults(mb);
                if (!EngineLoop.loading && _activeRecorded)
                    EngineLoop.Activate(mb);
            }
            return c;
        }

        internal void Attach(Component c)
        {
            c._go = this;
            _components.Add(c);
            EngineLoop.OnComponentAdded(c);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in _components)
                if (c is T t && !c._destroyed) return t;
            return default(T);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list, true);
            return list.Count > 0 ? list[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list, false);
            return list.ToArray();
        }

        // Depth first, self first; inactive objects (and so their subtrees) are passed over unless asked.
        static bool Collect<T>(GameObject go, bool includeInactive, List<T> into, bool firstOnly, bool isStart = true)
        {
            if (!includeInactive && (isStart ? !go.activeInHierarchy : !go._activeSelf))
                return false;
            foreach (Component c in go._components)
                if (c is T t && !c._destroyed)
                {
                    into.Add(t);
                    if (firstOnly) return true;
                }
            foreach (Transform child in go._transform._children.ToArray())
                if (!child._go._destroyed && Collect(child._go, includeInactive, into, firstOnly, false) && firstOnly)
                    return true;
            return false;
        }

        /// <summary>Self first, then each parent; a candidate counts when its object is active in
        /// hierarchy, unless includeInactive.</summary>
        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (Transform t = _transform; !ReferenceEquals(t, null); t = t._parent)
            {
                if (!includeInactive && !t._go.activeInHierarchy) continue;
                T c = t._go.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        /// <summary>The first active object with that name.</summary>
        public static GameObject Find(string name)
        {
            // Names are compared whole in this stub, so a name with slashes matches only an object
            // literally named that, unlike Unity, which reads slashes as a path through the
            // hierarchy.
            foreach (GameObject go in EngineLoop.objects)
                if (go._name == name && go.activeInHierarchy) return go;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject _go;

        public GameObject gameObject => _go;
        public Transform transform => ReferenceEquals(_go, null) ? null : _go._transform;
        public string tag { get => _go.tag; set => _go.tag = value; }
        public bool CompareTag(string tag) => _go.CompareTag(tag);
        public T GetComponent<T>() => _go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => _go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => _go.GetComponentInParent<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;

        /// <summary>Switching a script off sends OnDisable, on again OnEnable (only while its object
        /// is active). Coroutines keep running, as in Unity.</summary>
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour mb) EngineLoop.EnabledChanged(mb);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken, _started, _enableSent;
        internal MethodInfo[] _messages;
        internal List<Coroutine> _routines;

        /// <summary>Runs the routine's first part at once, then on the player loop.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Scheduler.Start(this, routine);
        public void StopCoroutine(IEnumerator routine) => Scheduler.Stop(this, routine);
        public static void print(object message) => Debug.Log(message);
    }

    /// <summary>What Unity's serializer does to script fields: defaults on AddComponent and in built
    /// scenes, and the copy made by Instantiate.</summary>
    static class Serialization
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly Engine = typeof(Object).Assembly;

        /// <summary>
        /// Only public fields count here, unlike Unity, which also serializes private and protected
        /// fields marked [SerializeField]; such fields get no defaults from ApplyDefaults and are
        /// not copied by Instantiate in this stub.
        /// </summary>
        static bool IsSerializedField(FieldInfo f) =>
            !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && f.IsPublic && IsSerializable(f.FieldType);

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
            if (IsList(t)) return IsElement(t.GetGenericArguments()[0]);
            if (t.IsValueType) return t.Assembly == Engine || t.IsDefined(typeof(SerializableAttribute), false);
            return IsPlainClass(t);
        }

        static bool IsElement(Type t) => !t.IsArray && !IsList(t) && IsSerializable(t);
        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static bool IsPlainClass(Type t) =>
            t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t)
            && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;

        static IEnumerable<FieldInfo> ScriptFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                    yield return f;
        }

        /// <summary>Null strings, lists, arrays and [Serializable] classes become "", empty and new,
        /// as Unity's deserializer leaves a script's serialized fields.</summary>
        internal static void ApplyDefaults(object target, int depth = 0)
        {
            if (target.GetType().Assembly == Engine || depth > 7) return;
            foreach (FieldInfo f in ScriptFields(target.GetType()))
            {
                if (!IsSerializedField(f)) continue;
                Type ft = f.FieldType;
                object value = f.GetValue(target);
                if (value == null)
                {
                    if (ft == typeof(string)) value = "";
                    else if (ft.IsArray) value = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (IsList(ft)) value = Activator.CreateInstance(ft);
                    else if (IsPlainClass(ft) && depth < 7) value = NewPlain(ft);
                    else continue;
                    f.SetValue(target, value);
                }
                if (IsPlainClass(ft)) ApplyDefaults(value, depth + 1);
            }
        }

        static object NewPlain(Type t) =>
            t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        internal static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            // This stub clones only game objects and components and throws for any other Object,
            // unlike Unity, whose Instantiate also copies other Object types such as
            // ScriptableObject assets.
            if (!(original is GameObject) && !(original is Component))
                throw new ArgumentException("Instantiate: only objects and components are cloned here, not " + original);
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = Shell(source, map);
            root._name = source._name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component from && !(from is Transform))
                    CopyFields(from, (Component)pair.Value, map);
            Transform rt = root._transform;
            if (!ReferenceEquals(parent, null))
            {
                rt._parent = parent;
                parent._children.Add(rt);
            }
            else
            {
                rt._lp = source._transform.position;
                rt._lr = source._transform.rotation;
            }
            EngineLoop.Sync(root);
            return (T)map[original];
        }

        // The clone's objects and components, created without messages or defaults.
        static GameObject Shell(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src._name, false) { _activeSelf = src._activeSelf, _tag = src._tag, hideFlags = src.hideFlags };
            map[src] = go;
            map[src._transform] = go._transform;
            go._transform._lp = src._transform._lp;
            go._transform._lr = src._transform._lr;
            go._transform._ls = src._transform._ls;
            foreach (Component c in src._components)
            {
                if (c is Transform || c._destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in src._transform._children)
            {
                GameObject kid = Shell(child._go, map);
                kid._transform._parent = go._transform;
                go._transform._children.Add(kid._transform);
            }
            return go;
        }

        // Engine components copy all their state; scripts copy their serialized fields. References to
        // objects inside the cloned tree are pointed at the clones.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool engine = from.GetType().Assembly == Engine;
            foreach (FieldInfo f in ScriptFields(from.GetType()))
                if (engine ? !f.IsInitOnly : IsSerializedField(f))
                    f.SetValue(to, Copy(f.GetValue(from), map, 0));
            if (from is Behaviour b) ((Behaviour)to)._enabled = b._enabled;
        }

        static object Copy(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _: return value;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Copy(a.GetValue(i), map, depth), i);
                    return arr;
                case IList list when IsList(value.GetType()):
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) copy.Add(Copy(item, map, depth));
                    return copy;
                case IDictionary _:
                    return Activator.CreateInstance(value.GetType(), value);
            }
            Type t = value.GetType();
            if (!IsPlainClass(t) || depth > 7) return value;
            object plain = RuntimeHelpers.GetUninitializedObject(t);
            foreach (FieldInfo f in ScriptFields(t))
                f.SetValue(plain, IsSerializedField(f) ? Copy(f.GetValue(value), map, depth + 1) : f.GetValue(value));
            return plain;
        }
    }
}
