// Stand-in for UnityEngine.MonoBehaviour (Unity engine): script base with coroutines and Invoke timers run by the frame loop (Engine).
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // Runs the routine at once up to its first yield, then once a frame (Engine.Step); an inactive object can't start one.
        public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Messages.Find(GetType(), methodName, 1) ?? Messages.Find(GetType(), methodName, 0);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started on " + GetType().Name);
                return null;
            }
            var routine = (IEnumerator)Messages.Invoke(this, m, m.GetParameters().Length == 1 ? new[] { value } : null);
            return routine == null ? null : StartCoroutine(routine, methodName);
        }

        private Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine, methodName);
            Engine.s_Coroutines.Add(c);
            c.Advance();
            return c;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in Engine.s_Coroutines)
                if (c.m_Owner == this && c.m_Root == routine) c.m_Done = true;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.m_Owner == this) routine.m_Done = true;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (var c in Engine.s_Coroutines)
                if (c.m_Owner == this && c.m_Method == methodName) c.m_Done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (var c in Engine.s_Coroutines)
                if (c.m_Owner == this) c.m_Done = true;
        }

        // Invoke timers run on scaled time, by method name (public or private, no argument).
        public void Invoke(string methodName, float time) { Engine.s_Invokes.Add(new InvokeTimer(this, methodName, time, -1f)); }

        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.s_Invokes.Add(new InvokeTimer(this, methodName, time, repeatRate)); }

        public void CancelInvoke()
        {
            foreach (var t in Engine.s_Invokes)
                if (t.Owner == this) t.Cancelled = true;
        }

        public void CancelInvoke(string methodName)
        {
            foreach (var t in Engine.s_Invokes)
                if (t.Owner == this && t.Method == methodName) t.Cancelled = true;
        }

        public bool IsInvoking(string methodName)
        {
            foreach (var t in Engine.s_Invokes)
                if (t.Owner == this && t.Method == methodName && !t.Cancelled) return true;
            return false;
        }

        // Deactivating the object stops its coroutines (disabling the script does not); destroying it stops timers too.
        internal override void OnDeactivated() { StopAllCoroutines(); }
        internal override void OnDestroyed() { StopAllCoroutines(); CancelInvoke(); }
    }

    internal sealed class InvokeTimer
    {
        internal readonly MonoBehaviour Owner;
        internal readonly string Method;
        internal readonly float Rate;   // < 0: once
        internal double Due;
        internal bool Cancelled;

        internal InvokeTimer(MonoBehaviour owner, string method, float delay, float rate)
        {
            Owner = owner; Method = method; Rate = rate; Due = Time.s_Time + delay;
        }
    }
}
