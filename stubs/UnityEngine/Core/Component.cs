// Stand-in for UnityEngine's Component and Behaviour (Unity engine): parts of a GameObject; a Behaviour's enabled state and life-cycle messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return (object)m_GameObject != null ? m_GameObject.m_Transform : null; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
        public bool CompareTag(string tag) { return m_GameObject.CompareTag(tag); }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        internal bool m_Awoken;     // Awake has run
        internal bool m_OnEnabled;  // OnEnable has run, OnDisable not since
        internal bool m_Started;

        public bool enabled
        {
            get { return m_Enabled; }
            set { if (m_Enabled == value) return; m_Enabled = value; SyncState(); }
        }

        public bool isActiveAndEnabled { get { return m_Enabled && (object)m_GameObject != null && m_GameObject.activeInHierarchy; } }

        // Awake once the object is first active in the scene, then OnEnable/OnDisable as enabled && active changes.
        internal void SyncState()
        {
            if (m_Destroyed || (object)m_GameObject == null || Engine.s_BuildingScene) return;
            bool active = m_GameObject.activeInHierarchy;
            if (active && !m_Awoken)
            {
                m_Awoken = true;
                Messages.Call(this, "Awake");
                active = !m_Destroyed && m_GameObject.activeInHierarchy;
            }
            if (active && m_Enabled)
            {
                if (m_OnEnabled) return;
                m_OnEnabled = true;
                Messages.Call(this, "OnEnable");
            }
            else if (m_OnEnabled)
            {
                m_OnEnabled = false;
                Messages.Call(this, "OnDisable");
                if (!active) OnDeactivated();
            }
        }

        internal virtual void OnDeactivated() { }
        internal virtual void OnDestroyed() { }
    }

    // Finds and calls the script messages (Awake, Update, Invoke'd names ...) by reflection, public or private, base classes included.
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string, int), MethodInfo> s_Cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int parameterCount)
        {
            var key = (type, name, parameterCount);
            MethodInfo found;
            if (s_Cache.TryGetValue(key, out found)) return found;
            for (var t = type; found == null && t != null && t != typeof(Object); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == parameterCount && !m.ContainsGenericParameters) { found = m; break; }
            s_Cache[key] = found;
            return found;
        }

        internal static object Call(object target, string name)
        {
            var m = Find(target.GetType(), name, 0);
            return m == null ? null : Invoke(target, m, null);
        }

        // Like Unity, an exception in a script message is logged and the frame goes on.
        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }
    }
}
