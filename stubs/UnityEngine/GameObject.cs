// Stand-in for UnityEngine.GameObject (the Unity engine is the host; this is a plain replacement).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset, keepOnLoad;
        Transform m_Transform;
        bool m_Active = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.go = this;
            this.components.Add(m_Transform);
            Runtime.ObjectCreated(this);
            if (components != null) foreach (var t in components) AddComponent(t);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => m_Active;
        public bool activeInHierarchy => !isAsset && ActiveChain;
        internal bool ActiveChain
        {
            get
            {
                for (var t = m_Transform; !ReferenceEquals(t, null); t = t.m_Parent) if (!t.go.m_Active) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            m_Active = value;
            Runtime.RefreshTree(this);
        }

        internal void SetActiveRaw(bool value) { m_Active = value; }

        internal RectTransform UpgradeTransform()
        {
            if (m_Transform is RectTransform rt) return rt;
            var old = m_Transform;
            rt = new RectTransform { go = this };
            rt.CopyFrom(old);
            rt.m_Parent = old.m_Parent;
            rt.children.AddRange(old.children);
            foreach (var c in rt.children) c.m_Parent = rt;
            if (!ReferenceEquals(old.m_Parent, null)) old.m_Parent.children[old.m_Parent.children.IndexOf(old)] = rt;
            components[0] = rt;
            m_Transform = rt;
            old.destroyed = true;
            return rt;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return m_Transform;
            if (type == typeof(RectTransform)) return UpgradeTransform();
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in rc.types)
                    if (req != null && !req.IsAbstract && GetComponent(req) == null) AddComponent(req);
            var c = Runtime.NewComponent(this, type);
            Runtime.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() { foreach (var c in components) if (c is T t && !c.destroyed) return t; return default; }
        public Component GetComponent(Type type) { foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c; return null; }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var l = new List<T>();
            Collect(m_Transform, includeInactive, l, true);
            return l.Count > 0 ? l[0] : default;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var l = new List<T>();
            Collect(m_Transform, includeInactive, l, false);
            return l.ToArray();
        }

        static bool Collect<T>(Transform t, bool includeInactive, List<T> into, bool first, Type type = null)
        {
            if (!includeInactive && !t.go.ActiveChain) return false;
            foreach (var c in t.go.components)
                if (!c.destroyed && (type == null ? c is T : type.IsInstanceOfType(c)))
                {
                    into.Add((T)(object)c);
                    if (first) return true;
                }
            foreach (var ch in t.children) if (Collect(ch, includeInactive, into, first, type) && first) return true;
            return false;
        }

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (var t = m_Transform; !ReferenceEquals(t, null); t = t.m_Parent)
            {
                if (!includeInactive && !t.go.ActiveChain) continue;
                var c = t.go.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public static GameObject Find(string name)
        {
            var path = name.Split('/');
            foreach (var go in Runtime.objects)
            {
                if (go.destroyed || !go.activeInHierarchy || go.name != path[path.Length - 1]) continue;
                var t = go.transform;
                bool ok = true;
                for (int i = path.Length - 2; i >= 0 && ok; i--)
                {
                    if (path[i].Length == 0) { ok = i == 0 && ReferenceEquals(t.m_Parent, null); break; }
                    t = t.m_Parent;
                    ok = !ReferenceEquals(t, null) && t.go.name == path[i];
                }
                if (ok) return go;
            }
            return null;
        }

        /// <summary>
        /// An undefined tag gives an empty array here, whereas Unity throws UnityException.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var l = new List<GameObject>();
            foreach (var go in Runtime.objects) if (!go.destroyed && go.tag == tag && go.activeInHierarchy) l.Add(go);
            return l.ToArray();
        }
        public static GameObject FindGameObjectWithTag(string tag) { var a = FindGameObjectsWithTag(tag); return a.Length > 0 ? a[0] : null; }
    }
}
