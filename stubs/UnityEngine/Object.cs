// Stands in for Unity's object model (Object, GameObject, Component, Behaviour, MonoBehaviour, Transform, RectTransform): identity, hierarchy, components, lifecycle state.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal string m_name = "";
        internal bool m_dead;

        public string name
        {
            get { return this is Component c ? c.m_go.m_name : m_name; }
            set { if (this is Component c) c.m_go.m_name = value; else m_name = value; }
        }
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.m_dead;
        public static bool operator ==(Object a, Object b) { bool x = a, y = b; return x || y ? ReferenceEquals(a, b) : true; }
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj, float t = 0f) => Engine.DestroyLater(obj, t);
        public static void DestroyImmediate(Object obj) => Engine.Kill(obj);
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.m_go;
            if (go) go.Root.m_keep = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, false, default, default);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, null, true, position, rotation);

        public static Object FindObjectOfType(Type type) => Engine.Find(type, true) is IList l && l.Count > 0 ? (Object)l[0] : null;
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object => (T[])Engine.Find(typeof(T), false);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_comps = new List<Component>();
        internal Transform m_tr;
        internal bool m_active = true, m_template, m_keep, m_dying;
        /// <summary>
        /// Any int is stored, while Unity logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer;
        /// <summary>
        /// A plain field that keeps any string, while Unity's tag is a property that throws when
        /// the tag is not defined in its tag list.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            m_name = name;
            Engine.s_objects.Add(this);
            m_tr = new Transform();
            Attach(m_tr);
        }

        internal GameObject Root { get { GameObject g = this; while (g.m_tr.m_parent != null) g = g.m_tr.m_parent.m_go; return g; } }
        internal bool Live => !m_dead && activeInHierarchy && !Root.m_template;
        internal void Attach(Component c)
        {
            c.m_go = this;
            c.m_info = Engine.Info.Of(c.GetType());
            m_comps.Add(c);
            Engine.s_comps.Add(c);
        }

        public Transform transform => m_tr;
        public bool activeSelf => m_active;
        public bool activeInHierarchy => m_active && (m_tr.m_parent == null || m_tr.m_parent.m_go.activeInHierarchy);
        public void SetActive(bool value)
        {
            if (m_active == value) return;
            bool was = Live;
            m_active = value;
            Engine.LiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                m_tr = m_tr.ReplaceWith((Transform)Activator.CreateInstance(type, true));
                return m_tr;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (Live && !Engine.s_building) Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>() { foreach (Component c in m_comps) if (c is T t) return t; return default; }
        public T GetComponentInChildren<T>(bool includeInactive = false) { T[] a = GetComponentsInChildren<T>(includeInactive); return a.Length > 0 ? a[0] : default; }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> l = new List<T>();
            foreach (Component c in InChildren(typeof(T), includeInactive)) l.Add((T)(object)c);
            return l.ToArray();
        }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => InChildren(type, includeInactive).ToArray();
        internal List<Component> InChildren(Type type, bool includeInactive)
        {
            List<Component> l = new List<Component>();
            if (includeInactive || activeInHierarchy) Collect(type, includeInactive, l);
            return l;
        }
        void Collect(Type type, bool includeInactive, List<Component> l)
        {
            foreach (Component c in m_comps) if (type.IsInstanceOfType(c)) l.Add(c);
            foreach (Transform ch in m_tr.m_children) if (includeInactive || ch.m_go.m_active) ch.m_go.Collect(type, includeInactive, l);
        }
        public T GetComponentInParent<T>()
        {
            for (GameObject g = this; g != null; g = g.m_tr.m_parent?.m_go)
                if (g.activeInHierarchy) { T t = g.GetComponent<T>(); if (t != null) return t; }
            return default;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool found = false;
            if (activeInHierarchy)
                foreach (Component c in m_comps.ToArray())
                    if (c is MonoBehaviour && !c.m_dead) found |= Engine.Call(c, c.m_info.Method(methodName), value);
            if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Component : Object
    {
        internal GameObject m_go;
        internal Engine.Info m_info;
        internal bool m_awake, m_on, m_started;

        public GameObject gameObject => m_go;
        public Transform transform => m_go.m_tr;
        public T GetComponent<T>() => m_go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_go.GetComponentInParent<T>();
        internal virtual bool IsOn => true;
        internal virtual void AfterClone() { }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        internal override bool IsOn => m_enabled;
        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (m_awake && m_go.Live) Engine.Wake(this);
                if (!value && m_on) Engine.Disable(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) => Engine.s_invokes.Add(new Engine.Timer { owner = this, name = methodName, due = Engine.s_time + time });
        /// <summary>
        /// Starts the routine even when the object is inactive, while Unity refuses then and logs
        /// an error that the game object is inactive.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this, e = routine };
            Engine.s_routines.Add(c);
            Engine.Step(c);
            return c;
        }
    }

    public class Transform : Component
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        internal Vector3 m_pos, m_scale = Vector3.one;
        internal Quaternion m_rot = Quaternion.identity;

        internal Transform ReplaceWith(Transform t)
        {
            t.m_pos = m_pos; t.m_rot = m_rot; t.m_scale = m_scale; t.m_parent = m_parent;
            t.m_children.AddRange(m_children);
            foreach (Transform ch in m_children) ch.m_parent = t;
            if (m_parent != null) m_parent.m_children[m_parent.m_children.IndexOf(this)] = t;
            GameObject go = m_go;
            go.m_comps.Remove(this);
            m_dead = true;
            go.Attach(t);
            go.m_comps.Remove(t);
            go.m_comps.Insert(0, t);
            return t;
        }

        public Vector3 localPosition { get { return m_pos; } set { m_pos = value; } }
        public Vector3 localScale { get { return m_scale; } set { m_scale = value; } }
        public Vector3 position
        {
            get { return m_parent != null ? m_parent.TransformPoint(m_pos) : m_pos; }
            set { m_pos = m_parent != null ? m_parent.InverseTransformPoint(value) : value; }
        }
        public Quaternion rotation
        {
            get { return m_parent != null ? m_parent.rotation * m_rot : m_rot; }
            set { m_rot = m_parent != null ? Quaternion.Inverse(m_parent.rotation) * Norm(value) : Norm(value); }
        }
        public Vector3 lossyScale => m_parent != null ? Vector3.Scale(m_parent.lossyScale, m_scale) : m_scale;
        public Vector3 up => rotation * Vector3.up;

        static Quaternion Norm(Quaternion q) => q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w < 1e-12f ? Quaternion.identity : q;
        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = m_pos + m_rot * Vector3.Scale(m_scale, p);
            return m_parent != null ? m_parent.TransformPoint(v) : v;
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (m_parent != null) p = m_parent.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(m_rot) * (p - m_pos);
            return new Vector3(Div(v.x, m_scale.x), Div(v.y, m_scale.y), Div(v.z, m_scale.z));
        }
        public void Rotate(Vector3 eulers) => m_rot = Norm(m_rot * Quaternion.Euler(eulers));
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));

        public Transform parent { get { return m_parent; } set { SetParent(value); } }
        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            if (p == m_parent) return;
            Vector3 pos = position, sc = lossyScale;
            Quaternion rot = rotation;
            bool was = m_go.Live;
            m_parent?.m_children.Remove(this);
            m_parent = p;
            p?.m_children.Add(this);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                m_scale = new Vector3(Div(sc.x, ps.x), Div(sc.y, ps.y), Div(sc.z, ps.z));
            }
            Engine.LiveChanged(m_go, was);
        }
        public int childCount => m_children.Count;
        /// <summary>
        /// An index out of range throws ArgumentOutOfRangeException from the list here, where Unity
        /// throws a UnityException (child out of bounds).
        /// </summary>
        public Transform GetChild(int index) => m_children[index];
    }

    /// <summary>
    /// Empty in this stub, while Unity's RectTransform adds anchors, pivot, size and related
    /// members.
    /// </summary>
    public class RectTransform : Transform { }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator e;
        internal int wait;      // 0 next frame, 1 seconds, 2 end of frame
        internal long frame;
        internal double until;
        internal bool done;
    }
    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float s; public WaitForSeconds(float seconds) { s = seconds; } }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// The header text is dropped here, while Unity keeps it in the attribute's header field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Method)] public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute { }
}
