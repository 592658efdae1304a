// Stand-in for UnityEngine's coroutine types (Unity engine): Coroutine, the yield instructions a routine waits on, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    // Waits on scaled time; one instance may be yielded many times (the wait starts when it is yielded).
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    // Yielded, it is run as a nested routine: it waits while keepWaiting is true.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    // A routine yielding it waits until isDone.
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    // A running routine: a stack of enumerators (a yielded IEnumerator runs nested) and what the top one waits on.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        internal readonly string m_Method;
        internal bool m_Done;
        private readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        private object m_Wait;
        private double m_ResumeAt;
        private int m_LastFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator root, string method)
        {
            m_Owner = owner; m_Root = root; m_Method = method;
            m_Stack.Push(root);
        }

        // Called once a frame by Engine: resumes the routine when its wait is over.
        internal void Tick()
        {
            if (m_Done || m_LastFrame == Time.s_FrameCount) return;
            if (!m_Owner || !m_Owner.gameObject.activeInHierarchy) { m_Done = true; return; }
            if (m_Wait is WaitForSeconds && Time.s_Time + 1e-6 < m_ResumeAt) return;
            if (m_Wait is Coroutine && !((Coroutine)m_Wait).m_Done) return;
            if (m_Wait is AsyncOperation && !((AsyncOperation)m_Wait).isDone) return;
            Advance();
        }

        internal void Advance()
        {
            m_LastFrame = Time.s_FrameCount;
            while (!m_Done)
            {
                var top = m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); m_Done = true; return; }
                if (m_Done) return;
                if (!more)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) m_Done = true;
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator) { m_Stack.Push((IEnumerator)y); continue; }
                m_Wait = y;
                if (y is WaitForSeconds) m_ResumeAt = Time.s_Time + ((WaitForSeconds)y).m_Seconds;
                return;
            }
        }
    }
}
