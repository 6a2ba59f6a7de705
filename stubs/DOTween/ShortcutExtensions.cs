// Stand-in for DOTween's shortcut and settings extension methods (DOMove, DOFade, SetEase, OnComplete...).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// No optional snapping argument here, unlike DOTween's DOMove and DOLocalMove.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Line(target, duration, () => target.position, v => target.position = v, endValue);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Line(target, duration, () => target.localPosition, v => target.localPosition = v, endValue);
        }

        // The route starts where the target is and goes through every waypoint.
        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution)
        {
            // pathType and pathMode are ignored, and resolution only sets how many points each
            // segment is sampled into; with the one value each enum has here, every path is
            // Catmull-Rom in full 3D.
            return new Tweener(target, duration, () => target.localPosition, v => target.localPosition = v, start =>
            {
                var waypoints = new Vector3[path.Length + 1];
                waypoints[0] = start;
                path.CopyTo(waypoints, 1);
                return CatmullRom(waypoints, Math.Max(resolution, 1));
            });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return Line(target, duration, () => target.localScale, v => target.localScale = v, new Vector3(endValue, endValue, endValue));
        }

        // Each angle turns the short way round, as RotateMode.Fast does.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () => target.eulerAngles, v => target.rotation = Quaternion.Euler(v),
                start => new[] { start, start + new Vector3(DeltaAngle(start.x, endValue.x), DeltaAngle(start.y, endValue.y), DeltaAngle(start.z, endValue.z)) });
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping)
        {
            return Float(target, duration, () => target.anchoredPosition.y, y =>
            {
                var p = target.anchoredPosition;
                p.y = snapping ? (float)Math.Round(y) : y;
                target.anchoredPosition = p;
            }, endValue);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Float(target, duration, () => target.color.a, a => target.color = WithAlpha(target.color, a), endValue);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return Float(target, duration, () => target.color.a, a => target.color = WithAlpha(target.color, a), endValue);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Float(target, duration, () => target.alpha, a => target.alpha = a, endValue);
        }

        /// <summary>
        /// Returns nothing, while DOTween's DOKill returns how many tweens it killed.
        /// </summary>
        public static void DOKill(this Component target, bool complete = false)
        {
            DOTween.Kill(target, complete);
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.m_ease = ease;
            return t;
        }

        // The duration given at creation is then read as a speed in units per second.
        public static T SetSpeedBased<T>(this T t) where T : Tween
        {
            // Takes no flag, so unlike DOTween's SetSpeedBased(bool) it cannot turn speed basing
            // off again.
            t.m_speedBased = true;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_onComplete = action;
            return t;
        }

        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_onPlay = action;
            return t;
        }

        // Tweens play as soon as they are made (DOTween's default autoplay), so this only hands the tween back.
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }

        private static Tweener Line(object target, float duration, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue)
        {
            return new Tweener(target, duration, getter, setter, start => new[] { start, endValue });
        }

        private static Tweener Float(object target, float duration, Func<float> getter, Action<float> setter, float endValue)
        {
            return Line(target, duration, () => new Vector3(getter(), 0f, 0f), v => setter(v.x), new Vector3(endValue, 0f, 0f));
        }

        private static Color WithAlpha(Color c, float a)
        {
            c.a = a;
            return c;
        }

        private static float DeltaAngle(float from, float to)
        {
            float d = (to - from) % 360f;
            return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
        }

        private static Vector3[] CatmullRom(Vector3[] waypoints, int resolution)
        {
            var points = new Vector3[(waypoints.Length - 1) * resolution + 1];
            for (int i = 0; i < waypoints.Length - 1; ++i)
            {
                Vector3 p0 = waypoints[Math.Max(i - 1, 0)], p1 = waypoints[i], p2 = waypoints[i + 1], p3 = waypoints[Math.Min(i + 2, waypoints.Length - 1)];
                for (int k = 0; k < resolution; ++k)
                {
                    float t = (float)k / resolution;
                    points[i * resolution + k] = (p1 * 2f + (p2 - p0) * t + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * (t * t)
                        + (p1 * 3f - p0 - p2 * 3f + p3) * (t * t * t)) * 0.5f;
                }
            }
            points[points.Length - 1] = waypoints[waypoints.Length - 1];
            return points;
        }
    }
}
