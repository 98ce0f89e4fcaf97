// Stand-in for Unity's coroutine types (Coroutine and yield instructions, engine core), written from their callers in src/.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour m_Owner;
        private readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        private object m_Wait;
        private int m_YieldFrame;
        private bool m_YieldAtEnd;
        private double m_Until;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }

        internal bool IsReady(bool endOfFrame)
        {
            if (m_Done)
            {
                return false;
            }
            if (m_Wait is WaitForEndOfFrame)
            {
                return endOfFrame && (Time.s_FrameCount > m_YieldFrame || !m_YieldAtEnd);
            }
            if (m_Wait is Coroutine inner)
            {
                return inner.m_Done;
            }
            if (endOfFrame || Time.s_FrameCount <= m_YieldFrame)
            {
                return false;
            }
            // Anything else yielded waits one frame here, where Unity waits on what it stands for,
            // such as an AsyncOperation until it is done.
            return !(m_Wait is WaitForSeconds) || Time.s_Time >= m_Until;
        }

        internal void Step()
        {
            while (m_Stack.Count > 0 && !m_Done)
            {
                IEnumerator top = m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (!more)
                {
                    m_Stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    m_Stack.Push(nested);
                    continue;
                }
                m_Wait = yielded;
                m_YieldFrame = Time.s_FrameCount;
                m_YieldAtEnd = Engine.s_AtEndOfFrame;
                if (yielded is WaitForSeconds wait)
                {
                    m_Until = Time.s_Time + wait.m_Seconds;
                }
                return;
            }
            Stop();
        }

        internal void Stop()
        {
            if (!m_Done)
            {
                m_Done = true;
                m_Stack.Clear();
                m_Owner.m_Coroutines.Remove(this);
                Engine.s_Coroutines.Remove(this);
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    /// <summary>Runs as a nested routine: waits a frame at a time until the time has passed.</summary>
    public class WaitForSecondsRealtime : IEnumerator
    {
        private readonly float m_Seconds;
        private double m_Until = -1;

        public WaitForSecondsRealtime(float time)
        {
            m_Seconds = time;
        }

        public object Current => null;

        public bool MoveNext()
        {
            if (m_Until < 0)
            {
                m_Until = Time.s_UnscaledTime + m_Seconds;
            }
            bool wait = Time.s_UnscaledTime < m_Until;
            if (!wait)
            {
                m_Until = -1;
            }
            return wait;
        }

        public void Reset()
        {
        }
    }
}
