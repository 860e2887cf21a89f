// Stand-in for the Unity engine (not Unity's code): UnityEngine.Object, GameObject, Component,
// Behaviour and the attributes the game's scripts use. Destroyed objects compare equal to null,
// Instantiate clones a whole hierarchy with its serialized fields, Destroy takes effect at the
// end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Only None and DontSave are defined here. Unity's enum also has HideInHierarchy,
    /// HideAndDontSave and the other flags that DontSave combines.
    /// </summary>
    [Flags] public enum HideFlags { None = 0, DontSave = 52 }

    public class Object
    {
        internal bool m_Destroyed;
        string m_Name;

        public string name { get { return m_Name; } set { m_Name = value; } }
        public HideFlags hideFlags { get; set; }

        /// <summary>
        /// Gives the bare name, whereas Unity's ToString adds the object's type in parentheses
        /// after the name.
        /// </summary>
        public override string ToString() { return name; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineLoop.QueueDestroy(obj, Time.time + t);
        }
        public static void DestroyImmediate(Object obj) { EngineLoop.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Marks the root of the object's hierarchy, so a child call carries its whole
            // hierarchy along. Unity's DontDestroyOnLoad works only on root GameObjects and logs a
            // warning for others.
            if (go != null) go.transform.root.gameObject.m_Scene = -1;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent); }
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
        {
            return (T)Cloner.Clone(original, parent, false, default, default, instantiateInWorldSpace);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Instantiate(original, position, rotation, null);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T clone = (T)Cloner.Clone(original, parent, true, position, rotation);
            return clone;
        }
    }

    /// <summary>Copies a hierarchy as Unity's Instantiate does: serialized fields, with
    /// references inside the copy pointed at the copies.</summary>
    static class Cloner
    {
        public static Object Clone(Object original, Transform parent, bool place = false, Vector3 position = default, Quaternion rotation = default, bool worldStays = false)
        {
            // Only a GameObject or a Component can be copied. A null original throws a
            // NullReferenceException here, and any other Object throws an InvalidCastException.
            // Unity throws an ArgumentException for null and can instantiate other Objects, such
            // as ScriptableObjects.
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy;
            using (EngineLoop.Deferring())
            {
                copy = CopyObjects(source, map);
                copy.name = source.name + "(Clone)";
                foreach (var pair in map.ToList())
                {
                    if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
                }
                copy.transform.SetParent(parent, worldStays);
                if (place) { copy.transform.position = position; copy.transform.rotation = rotation; }
                // The copies wake (Awake, OnEnable) once the whole clone is in place.
                foreach (object c in map.Values) if (c is Component component) EngineLoop.Added(component);
            }
            return original is GameObject ? copy : (Object)map[original];
        }

        static GameObject CopyObjects(GameObject source, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name, true);
            go.m_ActiveSelf = source.m_ActiveSelf;
            go.tag = source.tag;
            go.layer = source.layer;
            map[source] = go;
            foreach (Component c in source.m_Components)
            {
                Component nc = c is Transform ? go.transform : go.AddComponentOfType(c.GetType());
                map[c] = nc;
            }
            foreach (Transform child in source.transform.m_Children)
            {
                GameObject cc = CopyObjects(child.gameObject, map);
                cc.transform.SetParent(go.transform, false);
            }
            return go;
        }

        static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    bool ours = t.Assembly == typeof(Object).Assembly;
                    if (ours || f.IsPublic || f.IsDefined(typeof(SerializeField), true)) yield return f;
                }
            }
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            if (from is Transform ft)
            {
                Transform tt = (Transform)to;
                tt.m_LocalPosition = ft.m_LocalPosition; tt.m_LocalRotation = ft.m_LocalRotation; tt.m_LocalScale = ft.m_LocalScale;
                if (ft is RectTransform fr) { RectTransform tr = (RectTransform)tt; tr.sizeDelta = fr.sizeDelta; tr.pivot = fr.pivot; }
                return;
            }
            foreach (FieldInfo f in Fields(from.GetType()))
            {
                if (f.Name == "m_GameObject" || f.DeclaringType == typeof(Behaviour) || f.DeclaringType == typeof(MonoBehaviour) || f.DeclaringType == typeof(Component)) continue;
                f.SetValue(to, CopyValue(f.GetValue(from), map, f.DeclaringType.Assembly == typeof(Object).Assembly));
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, bool ours)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            if (v is Array a)
            {
                Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, ours), i);
                return na;
            }
            if (v is IList l && v.GetType().IsGenericType)
            {
                IList nl = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in l) nl.Add(CopyValue(e, map, ours));
                return nl;
            }
            if (v is Events.UnityEventBase ev) return ev.CloneWith(x => map.TryGetValue(x, out object m) ? (Object)m : x);
            if (v is Delegate) return ours ? null : v;
            if (v.GetType().IsSerializable)
            {
                object n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(v.GetType());
                foreach (FieldInfo f in v.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(n, CopyValue(f.GetValue(v), map, ours));
                return n;
            }
            return v;
        }
    }

    public class GameObject : Object
    {
        internal bool m_ActiveSelf = true;
        internal int m_Scene;
        internal readonly List<Component> m_Components = new List<Component>();
        Transform m_Transform;

        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool rect)
        {
            this.name = name;
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            m_Scene = SceneManagement.SceneManager.s_Current;
            EngineLoop.Register(this);
        }

        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get { return !m_Destroyed && m_ActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            if (was != activeInHierarchy) EngineLoop.ActiveChanged(this, !was);
        }

        /// <summary>
        /// An undefined tag simply compares unequal here; Unity logs an error for a tag that is not
        /// defined.
        /// </summary>
        public bool CompareTag(string t) { return tag == t; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type t)
        {
            Component c = AddComponentOfType(t);
            EngineLoop.Added(c);
            return c;
        }
        internal Component AddComponentOfType(Type t)
        {
            if (t == typeof(RectTransform) && !(m_Transform is RectTransform))
            {
                // As in Unity, a RectTransform takes the place of the plain Transform.
                RectTransform rt = new RectTransform { m_GameObject = this, name = name, m_LocalPosition = m_Transform.m_LocalPosition, m_LocalRotation = m_Transform.m_LocalRotation, m_LocalScale = m_Transform.m_LocalScale, m_Parent = m_Transform.m_Parent };
                rt.m_Children.AddRange(m_Transform.m_Children);
                foreach (Transform child in rt.m_Children) child.m_Parent = rt;
                if (rt.m_Parent != null) rt.m_Parent.m_Children[rt.m_Parent.m_Children.IndexOf(m_Transform)] = rt;
                m_Components[0] = m_Transform = rt;
            }
            if (t == typeof(RectTransform) || t == typeof(Transform)) return transform;
            foreach (RequireComponent r in t.GetCustomAttributes<RequireComponent>(true))
            {
                if (GetComponent(r.m_Type) == null) AddComponent(r.m_Type);
            }
            Component c = (Component)Activator.CreateInstance(t);
            c.m_GameObject = this;
            c.name = name;
            m_Components.Add(c);
            return c;
        }

        public T GetComponent<T>() { return transform.GetComponent<T>(); }
        public Component GetComponent(Type t) { return transform.GetComponent(t); }
        public T[] GetComponents<T>() { return transform.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return transform.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return transform.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return transform.GetComponentInParent<T>(); }

        /// <summary>Finds an active object by name, or by a path of names from a root.</summary>
        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                string[] parts = name.Trim('/').Split('/', 2);
                foreach (GameObject root in EngineLoop.AllObjects().Where(g => g.transform.parent == null && g.name == parts[0]))
                {
                    Transform t = root.transform.Find(parts[1]);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return EngineLoop.AllObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject FindWithTag(string tag)
        {
            return EngineLoop.AllObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type t)
        {
            return m_GameObject.m_Components.FirstOrDefault(c => t.IsInstanceOfType(c) && !c.m_Destroyed);
        }
        public T[] GetComponents<T>() { return m_GameObject.m_Components.OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(transform, list, includeInactive);
            return list.ToArray();
        }
        static void Collect<T>(Transform t, List<T> list, bool includeInactive)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            list.AddRange(t.gameObject.m_Components.Where(c => !c.m_Destroyed).OfType<T>());
            foreach (Transform child in t.m_Children.ToList()) Collect(child, list, includeInactive);
        }
        /// <summary>
        /// Inactive parents are searched too. Unity's GetComponentInParent skips inactive
        /// GameObjects unless includeInactive is passed.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.GetComponent<T>();
                if (c != null && !(c is Object o && o.m_Destroyed)) return c;
            }
            return default(T);
        }

        public bool CompareTag(string t) { return m_GameObject.tag == t; }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        internal bool m_Awoken, m_Started, m_EnableCalled;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (gameObject.activeInHierarchy && m_Awoken) EngineLoop.EnabledChanged(this, value);
            }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && gameObject.activeInHierarchy; } }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    /// <summary>
    /// The header text is dropped; Unity's HeaderAttribute keeps it in its header field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class ContextMenu : Attribute
    {
        public readonly string menuItem;
        public ContextMenu(string itemName) { menuItem = itemName; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        internal Type m_Type;
        public RequireComponent(Type type) { m_Type = type; }
    }
}
