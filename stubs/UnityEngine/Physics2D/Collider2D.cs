// Stand-in for UnityEngine.Collider2D and the circle, box and edge colliders: world shapes from the transform.
using System;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        [field: SerializeField]
        public Vector2 offset { get; set; }
        [field: SerializeField]
        public bool isTrigger { get; set; }

        internal Rigidbody2D Body()
        {
            return GetComponentInParent<Rigidbody2D>();
        }

        internal Vector2 Center()
        {
            return transform.TransformPoint(offset);
        }

        // Depth of a circle in this shape (negative when apart) and the normal that pushes the circle out.
        internal abstract float CircleDepth(Vector2 c, float r, out Vector2 normal);

        internal static float Depth(Vector2 d, float reach, out Vector2 normal)
        {
            float dist = MathF.Sqrt(d.sqrMagnitude);
            normal = dist > 1e-6f ? d * (1f / dist) : Vector2.up;
            return reach - dist;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        [field: SerializeField]
        public float radius { get; set; } = 0.5f;

        internal float WorldRadius()
        {
            var s = transform.lossyScale;
            return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
        }

        internal override float CircleDepth(Vector2 c, float r, out Vector2 normal)
        {
            return Depth(c - Center(), r + WorldRadius(), out normal);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [field: SerializeField]
        public Vector2 size { get; set; } = Vector2.one;

        internal void Bounds(out Vector2 min, out Vector2 max)
        {
            // The box stays axis-aligned here whatever the transform's rotation, with only its
            // centre and size following the transform; Unity's box collider turns with its object.
            var s = transform.lossyScale;
            var half = new Vector2(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y)) * 0.5f;
            var c = Center();
            min = c - half;
            max = c + half;
        }

        internal override float CircleDepth(Vector2 c, float r, out Vector2 normal)
        {
            Bounds(out var min, out var max);
            var closest = new Vector2(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y));
            if (closest != c)
            {
                return Depth(c - closest, r, out normal);
            }
            return InsideDepth(c, min, max, r, out normal);
        }

        // A point inside a box leaves by its nearest face.
        internal static float InsideDepth(Vector2 c, Vector2 min, Vector2 max, float r, out Vector2 normal)
        {
            float[] gaps = { c.x - min.x, max.x - c.x, c.y - min.y, max.y - c.y };
            Vector2[] normals = { new Vector2(-1f, 0f), new Vector2(1f, 0f), new Vector2(0f, -1f), Vector2.up };
            int best = 0;
            for (int i = 1; i < 4; i++)
            {
                if (gaps[i] < gaps[best])
                {
                    best = i;
                }
            }
            normal = normals[best];
            return r + gaps[best];
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        [field: SerializeField]
        public Vector2[] points { get; set; } = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

        internal override float CircleDepth(Vector2 c, float r, out Vector2 normal)
        {
            float best = float.NegativeInfinity;
            normal = Vector2.up;
            for (int i = 0; i + 1 < points.Length; i++)
            {
                Vector2 a = transform.TransformPoint(points[i] + offset);
                Vector2 b = transform.TransformPoint(points[i + 1] + offset);
                var ab = b - a;
                float t = ab.sqrMagnitude > 0f ? Mathf.Clamp01(Vector2.Dot(c - a, ab) * (1f / ab.sqrMagnitude)) : 0f;
                float depth = Depth(c - (a + ab * t), r, out var n);
                if (depth > best)
                {
                    best = depth;
                    normal = n;
                }
            }
            return best;
        }
    }

    public class Collision2D
    {
        /// <summary>
        /// This holds only the other collider and its body; Unity's Collision2D also carries the
        /// contact points and the relative velocity.
        /// </summary>
        internal Collision2D(Collider2D other)
        {
            collider = other;
            rigidbody = other.Body();
        }

        public Collider2D collider { get; private set; }
        public Rigidbody2D rigidbody { get; private set; }
    }
}
