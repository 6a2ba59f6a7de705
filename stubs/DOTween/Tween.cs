// Stand-in for DOTween's Tween, Tweener and Sequence: a value carried from its start to its end over a time, with an ease.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Only starting, running, completing and killing are kept; DOTween's pausing, loops, delays
    /// and ids have no counterpart here.
    /// </summary>
    public abstract class Tween
    {
        internal readonly object m_target;
        internal float m_duration;
        internal Ease m_ease;
        internal bool m_speedBased;
        internal TweenCallback m_onComplete;
        internal TweenCallback m_onPlay;
        internal Sequence m_sequence;
        internal float m_elapsed;
        internal bool m_started;
        internal bool m_completed;
        internal bool m_killed;

        internal Tween(object target, float duration, Ease ease)
        {
            m_target = target;
            m_duration = duration;
            m_ease = ease;
            DOTween.s_tweens.Add(this);
        }

        public void Kill(bool complete = false)
        {
            if (m_killed)
            {
                return;
            }
            if (complete)
            {
                Goto(float.PositiveInfinity);
            }
            m_killed = true;
            DOTween.s_tweens.Remove(this);
            OnKill();
        }

        // Start values are read when the tween starts, not when it is made, as DOTween does.
        internal void Goto(float time)
        {
            if (m_killed || m_completed)
            {
                return;
            }
            if (m_target is UnityEngine.Object o && o == null)
            {
                Kill();
                return;
            }
            if (!m_started)
            {
                m_started = true;
                Startup();
                m_onPlay?.Invoke();
            }
            bool end = time >= m_duration - 1e-4f;
            Apply(end ? 1f : DOTween.Evaluate(m_ease, time / m_duration));
            if (end && !m_killed)
            {
                m_completed = true;
                DOTween.s_tweens.Remove(this);
                m_onComplete?.Invoke();
            }
        }

        internal abstract void Startup();

        internal abstract void Apply(float eased);

        internal virtual void OnKill()
        {
        }
    }

    public class Tweener : Tween
    {
        private readonly Func<Vector3> m_getter;
        private readonly Action<Vector3> m_setter;
        private readonly Func<Vector3, Vector3[]> m_route;
        private Vector3[] m_points;
        private float[] m_lengths;

        internal Tweener(object target, float duration, Func<Vector3> getter, Action<Vector3> setter, Func<Vector3, Vector3[]> route)
            : base(target, duration, Ease.OutQuad)
        {
            m_getter = getter;
            m_setter = setter;
            m_route = route;
        }

        internal override void Startup()
        {
            m_points = m_route(m_getter());
            m_lengths = new float[m_points.Length];
            for (int i = 1; i < m_points.Length; ++i)
            {
                m_lengths[i] = m_lengths[i - 1] + (float)Math.Sqrt((m_points[i] - m_points[i - 1]).sqrMagnitude);
            }
            if (m_speedBased)
            {
                m_duration = m_duration > 0f ? m_lengths[m_lengths.Length - 1] / m_duration : 0f;
            }
        }

        // Moves along the route at an even speed; an ease past 1 goes on along the last segment.
        internal override void Apply(float eased)
        {
            int last = m_points.Length - 1;
            if (eased == 1f)
            {
                m_setter(m_points[last]);
                return;
            }
            float d = eased * m_lengths[last];
            int i = 1;
            while (i < last && m_lengths[i] < d)
            {
                ++i;
            }
            float segment = m_lengths[i] - m_lengths[i - 1];
            float u = segment > 0f ? (d - m_lengths[i - 1]) / segment : 1f;
            m_setter(m_points[i - 1] + (m_points[i] - m_points[i - 1]) * u);
        }
    }

    public sealed class Sequence : Tween
    {
        private readonly List<(float start, Tween tween)> m_items = new List<(float, Tween)>();
        private float m_lastInsert;

        internal Sequence()
            : base(null, 0f, Ease.Linear)
        {
        }

        public Sequence Append(Tween t)
        {
            return Insert(m_duration, t);
        }

        public Sequence Join(Tween t)
        {
            return Insert(m_lastInsert, t);
        }

        public Sequence AppendInterval(float interval)
        {
            m_lastInsert = m_duration;
            m_duration += interval;
            return this;
        }

        /// <summary>
        /// Private here, while DOTween's Sequence.Insert is public.
        /// </summary>
        private Sequence Insert(float start, Tween t)
        {
            t.m_sequence = this;
            m_lastInsert = start;
            m_items.Add((start, t));
            m_duration = Math.Max(m_duration, start + t.m_duration);
            return this;
        }

        internal override void Startup()
        {
        }

        internal override void Apply(float eased)
        {
            float position = eased * m_duration;
            foreach (var item in m_items.ToArray())
            {
                if (position >= item.start)
                {
                    item.tween.Goto(position - item.start);
                }
            }
        }

        internal override void OnKill()
        {
            foreach (var item in m_items)
            {
                item.tween.Kill();
            }
        }
    }
}
