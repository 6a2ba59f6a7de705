// Stand-in for DOTween's entry point (DG.Tweening.DOTween) and its enums: keeps the live tweens and advances them in the engine stand-in's frame loop.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only four of DOTween's eases exist here.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutQuad,
        OutSine,
        OutBack
    }

    public enum PathType
    {
        CatmullRom
    }

    public enum PathMode
    {
        Full3D
    }

    public static class DOTween
    {
        internal static readonly List<Tween> s_tweens = new List<Tween>();

        static DOTween()
        {
            EngineHost.Updating += Update;
            EngineHost.Clearing += Clear;
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        /// <summary>
        /// Internal here and void, while DOTween's Kill is public, also matches ids and returns how
        /// many tweens it killed.
        /// </summary>
        internal static void Kill(object target, bool complete)
        {
            foreach (var t in s_tweens.ToArray())
            {
                if (ReferenceEquals(t.m_target, target))
                {
                    t.Kill(complete);
                }
            }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.OutQuad:
                    return t * (2f - t);
                case Ease.OutSine:
                    return (float)System.Math.Sin(t * System.Math.PI * 0.5);
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * (2.70158f * t + 1.70158f) + 1f;
                default:
                    return t;
            }
        }

        // Tweens inside a sequence are driven by it, not from here.
        private static void Update()
        {
            foreach (var t in s_tweens.ToArray())
            {
                if (!t.m_killed && !t.m_completed && t.m_sequence == null)
                {
                    t.m_elapsed += Time.deltaTime;
                    t.Goto(t.m_elapsed);
                }
            }
        }

        private static void Clear()
        {
            foreach (var t in s_tweens)
            {
                t.m_killed = true;
            }
            s_tweens.Clear();
        }
    }
}

namespace DG.Tweening.Core
{
    /// <summary>
    /// Empty, only so the namespace can be imported, unlike DOTween's, which holds its core types.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    internal static class NamespacePlaceholder
    {
    }
}
