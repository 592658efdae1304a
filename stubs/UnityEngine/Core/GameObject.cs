// Stand-in for UnityEngine.GameObject (Unity engine): a named node with a Transform and components; its active state drives Awake/OnEnable/OnDisable.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;      // a template (a Resources placeholder): outside the scene, never wakes up
        internal bool m_DontDestroy;
        private string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, false) { }

        internal GameObject(string name, bool asset, bool rect)
        {
            this.name = name;
            m_IsAsset = asset;
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (!asset) Engine.s_Objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return m_Transform; } }
        /// <summary>
        /// Any int is kept here; Unity logs an error and rejects layers outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when the tag is not defined in
        /// the project; CompareTag likewise only compares strings.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value; } }
        public bool CompareTag(string tag) { return m_Tag == tag; }

        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy { get { return !m_Destroyed && !m_IsAsset && ActiveInTree; } }

        // Active self and all parents, whether in the scene or in a template.
        internal bool ActiveInTree
        {
            get
            {
                for (var t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            RefreshActive();
        }

        // Brings every behaviour below in line with the hierarchy's active state (Awake, OnEnable, OnDisable).
        internal void RefreshActive()
        {
            if (m_Destroyed || m_IsAsset) return;
            foreach (var c in m_Components.ToArray())
            {
                var b = c as Behaviour;
                if (b != null) b.SyncState();
            }
            foreach (var child in m_Transform.m_Children.ToArray())
                if (child.m_GameObject.m_ActiveSelf) child.m_GameObject.RefreshActive();
        }

        // Template objects become scene objects (after Instantiate has built them).
        internal void EnterScene()
        {
            m_IsAsset = false;
            Engine.s_Objects.Add(this);
            foreach (var c in m_Components)
                if (c is Behaviour) Engine.s_Behaviours.Add((Behaviour)c);
            foreach (var child in m_Transform.m_Children) child.m_GameObject.EnterScene();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(m_Transform is RectTransform)) ReplaceTransform();
                return m_Transform;
            }
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("AddComponent: cannot add " + type.Name + " to " + name);
                return null;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && GetComponent(req) == null) AddComponent(req);
            // DisallowMultipleComponent is not checked in this stub, so a second copy is added,
            // where Unity logs an error and returns null.
            var c = (Component)Activator.CreateInstance(type, true);
            Cloner.Defaults(c, 0);
            Attach(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            var b = c as Behaviour;
            if (b == null) return;
            if (!m_IsAsset) Engine.s_Behaviours.Add(b);
            b.SyncState();
        }

        // AddComponent<RectTransform> on a plain object turns its Transform into a RectTransform.
        private void ReplaceTransform()
        {
            var old = m_Transform;
            var rt = new RectTransform();
            rt.CopyLocal(old);
            rt.m_GameObject = this;
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            foreach (var child in old.m_Children) { child.m_Parent = rt; rt.m_Children.Add(child); }
            old.m_Children.Clear();
            old.m_Destroyed = true;
            m_Components[0] = rt;
            m_Transform = rt;
        }

        public T GetComponent<T>()
        {
            foreach (var c in m_Components)
                if (c is T && !c.m_Destroyed) return (T)(object)c;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components)
                if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in m_Components)
                if (c is T && !c.m_Destroyed) list.Add((T)(object)c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var all = new List<T>();
            Collect(this, includeInactive, all, true);
            return all.Count > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var all = new List<T>();
            Collect(this, includeInactive, all, false);
            return all.ToArray();
        }

        private static bool Collect<T>(GameObject go, bool includeInactive, List<T> into, bool firstOnly)
        {
            if (!includeInactive && !go.ActiveInTree) return false;
            foreach (var c in go.m_Components)
            {
                if (!(c is T) || c.m_Destroyed) continue;
                into.Add((T)(object)c);
                if (firstOnly) return true;
            }
            foreach (var child in go.m_Transform.m_Children)
                if (Collect(child.m_GameObject, includeInactive, into, firstOnly)) return true;
            return false;
        }

        /// <summary>
        /// Components on inactive objects are returned here; Unity's overload without
        /// includeInactive returns only components on active objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
            {
                var c = t.m_GameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        // Finds an active scene object by name, or by path ("A/B/C", "/Root/Child") when it has a '/'.
        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (var go in Engine.s_Objects.ToArray())
            {
                if (!go.activeInHierarchy || go.name != parts[0]) continue;
                if (rooted && go.m_Transform.m_Parent != null) continue;
                if (parts.Length == 1) return go;
                var t = go.m_Transform.Find(parts[1]);
                if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
            }
            return null;
        }

        /// <summary>
        /// An undefined tag just yields an empty array here; Unity throws for a tag that is not
        /// defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (var go in Engine.s_Objects.ToArray())
                if (go.activeInHierarchy && go.m_Tag == tag) list.Add(go);
            return list.ToArray();
        }

        // Calls the named method (public or private, with no argument or one) on every MonoBehaviour of this object.
        public void SendMessage(string methodName) { SendMessage(methodName, null); }

        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            if (activeInHierarchy)
            {
                foreach (var c in m_Components.ToArray())
                {
                    if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
                    var m = Messages.Find(c.GetType(), methodName, 1) ?? Messages.Find(c.GetType(), methodName, 0);
                    if (m == null) continue;
                    received = true;
                    Messages.Invoke(c, m, m.GetParameters().Length == 1 ? new[] { value } : null);
                }
            }
            if (!received)
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name + "!");
        }
    }
}
