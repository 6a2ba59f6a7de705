// Stand-in for Unity's coroutines: yield null, WaitForSeconds, WaitForEndOfFrame, nested IEnumerator and Coroutine, custom yield instructions.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        private enum Wait { None, Frame, Time, EndOfFrame, Routine, Custom }

        private static readonly List<Coroutine> s_running = new List<Coroutine>();

        private readonly MonoBehaviour m_owner;
        private readonly IEnumerator m_routine;
        private Wait m_wait;
        private int m_frame;
        private float m_resumeTime;
        private Coroutine m_child;
        private CustomYieldInstruction m_custom;
        private Coroutine m_parent;
        internal bool m_done;

        private Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_routine = routine;
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            s_running.Add(co);
            co.Step();
            return co;
        }

        internal static void Stop(MonoBehaviour owner, Coroutine co, IEnumerator routine)
        {
            foreach (var c in s_running.ToList())
            {
                if (c.m_owner == (object)owner && (co == null && routine == null || c == co || c.m_routine == routine))
                {
                    c.Finish(false);
                }
            }
        }

        internal static void Clear()
        {
            s_running.Clear();
        }

        private void Finish(bool resumeParent)
        {
            m_done = true;
            s_running.Remove(this);
            if (m_child != null && !m_child.m_done)
            {
                m_child.Finish(false);
            }
            if (resumeParent && m_parent != null && !m_parent.m_done && m_parent.m_child == this)
            {
                m_parent.m_wait = Wait.None;
                m_parent.Step();
            }
        }

        private void Step()
        {
            while (!m_done)
            {
                if (Object.IsNull(m_owner))
                {
                    Finish(false);
                    return;
                }
                bool more;
                try
                {
                    more = m_routine.MoveNext();
                }
                catch (System.Exception e)
                {
                    EngineHost.ReportException(e);
                    more = false;
                }
                if (!more)
                {
                    Finish(true);
                    return;
                }
                object cur = m_routine.Current;
                if (cur == null)
                {
                    m_wait = Wait.Frame;
                    m_frame = Time.frameCount;
                }
                else if (cur is WaitForSeconds ws)
                {
                    m_wait = Wait.Time;
                    m_resumeTime = Time.time + ws.m_seconds;
                }
                else if (cur is WaitForEndOfFrame)
                {
                    m_wait = Wait.EndOfFrame;
                }
                else if (cur is CustomYieldInstruction cy)
                {
                    if (!cy.keepWaiting)
                    {
                        continue;
                    }
                    m_wait = Wait.Custom;
                    m_custom = cy;
                }
                else if (cur is Coroutine c || cur is IEnumerator)
                {
                    c = cur as Coroutine ?? Start(m_owner, (IEnumerator)cur);
                    if (c.m_done)
                    {
                        continue;
                    }
                    m_wait = Wait.Routine;
                    m_child = c;
                    c.m_parent = this;
                }
                else
                {
                    m_wait = Wait.Frame;
                    m_frame = Time.frameCount;
                }
                return;
            }
        }

        internal static void Tick(bool endOfFrame)
        {
            foreach (var c in s_running.ToList())
            {
                if (c.m_done)
                {
                    continue;
                }
                bool resume = endOfFrame ? c.m_wait == Wait.EndOfFrame
                    : c.m_wait == Wait.Frame && c.m_frame < Time.frameCount
                    || c.m_wait == Wait.Time && Time.time >= c.m_resumeTime
                    || c.m_wait == Wait.Custom && !c.m_custom.keepWaiting
                    || c.m_wait == Wait.Routine && c.m_child.m_done;
                if (resume)
                {
                    c.m_wait = Wait.None;
                    c.Step();
                }
            }
        }
    }
}
