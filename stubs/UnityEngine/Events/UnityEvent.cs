// Stand-in for UnityEngine.Events (Unity engine): UnityAction delegates and UnityEvents. Invoke first makes the event's
// persistent calls (those set in the Inspector: a method of an object of the prefab or scene, with the object given as
// argument or the event's own value; Instantiate copies them onto the copy's objects), then the listeners added by code.
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal readonly List<PersistentCall> m_Persistent = new List<PersistentCall>();

        internal void InvokePersistent(object value)
        {
            foreach (var call in m_Persistent.ToArray()) call.Invoke(value);
        }
    }

    internal sealed class PersistentCall
    {
        internal Object Target;
        internal MethodInfo Method;
        internal object Argument;   // given to a method that takes an object (or the Inspector's constant); else the event's value, if it takes one

        internal void Invoke(object value)
        {
            if (!Target) return;
            var ps = Method.GetParameters();
            try { Method.Invoke(Target, ps.Length == 0 ? null : new[] { Argument != null ? Argument : value }); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw(); }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { _listeners.Add(call); }
        public void RemoveListener(UnityAction call) { _listeners.Remove(call); }
        public void RemoveAllListeners() { _listeners.Clear(); }

        public void Invoke()
        {
            InvokePersistent(null);
            foreach (var call in _listeners.ToArray()) call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { _listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { _listeners.Remove(call); }
        public void RemoveAllListeners() { _listeners.Clear(); }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            foreach (var call in _listeners.ToArray()) call(arg0);
        }
    }
}
