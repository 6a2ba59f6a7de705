// Stand-in for UnityEngine.Physics2D: the fixed step (gravity, drag, push-out from solids, trigger and collision messages) and the circle query.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics2D
    {
        private const float k_contactOffset = 0.01f;
        private static readonly HashSet<(int, int)> s_ignoredLayers = new HashSet<(int, int)>();
        private static HashSet<(int, int)> s_triggers = new HashSet<(int, int)>();
        private static HashSet<(int, int)> s_contacts = new HashSet<(int, int)>();

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        // Host-facing: the layer collision matrix of the project settings.
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore)
            {
                s_ignoredLayers.Add(Ordered(layer1, layer2));
            }
            else
            {
                s_ignoredLayers.Remove(Ordered(layer1, layer2));
            }
        }

        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask)
        {
            int count = 0;
            foreach (var (c, _) in LiveColliders())
            {
                if (count == results.Length)
                {
                    break;
                }
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.CircleDepth(point, radius, out _) > 0f)
                {
                    results[count++] = c;
                }
            }
            return count;
        }

        internal static void Hook()
        {
            EngineHost.FixedStepping += Step;
            EngineHost.Clearing += () =>
            {
                s_triggers.Clear();
                s_contacts.Clear();
            };
        }

        private static (int, int) Ordered(int a, int b)
        {
            return a < b ? (a, b) : (b, a);
        }

        private static List<(Collider2D col, Rigidbody2D body)> LiveColliders()
        {
            var live = new List<(Collider2D, Rigidbody2D)>();
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
            {
                var body = c.Body();
                if (c.enabled && (body == null || body.simulated))
                {
                    live.Add((c, body));
                }
            }
            return live;
        }

        private static bool Collides(Collider2D a, Collider2D b)
        {
            return !s_ignoredLayers.Contains(Ordered(a.gameObject.layer, b.gameObject.layer));
        }

        private static bool IsDynamic(Rigidbody2D body)
        {
            return body != null && !body.isKinematic;
        }

        // Depth of a in b and the normal that pushes a out; box against edge is not handled.
        private static float Contact(Collider2D a, Collider2D b, out Vector2 normal)
        {
            if (a is CircleCollider2D ca)
            {
                return b.CircleDepth(ca.Center(), ca.WorldRadius(), out normal);
            }
            if (b is CircleCollider2D cb)
            {
                float depth = a.CircleDepth(cb.Center(), cb.WorldRadius(), out normal);
                normal = normal * -1f;
                return depth;
            }
            normal = Vector2.up;
            if (a is BoxCollider2D ba && b is BoxCollider2D bb)
            {
                ba.Bounds(out var amin, out var amax);
                bb.Bounds(out var bmin, out var bmax);
                float ox = Mathf.Min(amax.x, bmax.x) - Mathf.Max(amin.x, bmin.x);
                float oy = Mathf.Min(amax.y, bmax.y) - Mathf.Max(amin.y, bmin.y);
                var d = (amin + amax) - (bmin + bmax);
                normal = ox < oy ? new Vector2(d.x < 0f ? -1f : 1f, 0f) : new Vector2(0f, d.y < 0f ? -1f : 1f);
                return Mathf.Min(ox, oy);
            }
            return float.NegativeInfinity;
        }

        private static void Step()
        {
            float dt = Time.fixedDeltaTime;
            var live = LiveColliders();
            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (body.simulated && !body.isKinematic)
                {
                    Move(body, live, dt);
                }
            }
            Report(live);
        }

        private static void Move(Rigidbody2D body, List<(Collider2D col, Rigidbody2D body)> live, float dt)
        {
            body.Integrate(dt);
            var own = live.Where(l => l.body == body && !l.col.isTrigger).Select(l => l.col).ToList();
            var solids = live.Where(l => l.body != body && !l.col.isTrigger).Select(l => l.col).ToList();
            int steps = 1;
            // Continuous mode here only splits the move into up to 32 steps of about half the
            // smallest circle radius, so a faster body can still pass through a thin solid, where
            // Unity sweeps the shape to its time of impact.
            if (body.collisionDetectionMode == CollisionDetectionMode2D.Continuous)
            {
                float reach = own.OfType<CircleCollider2D>().Select(c => c.WorldRadius()).DefaultIfEmpty(0.2f).Min() * 0.5f;
                float travel = MathF.Sqrt(body.velocity.sqrMagnitude) * dt;
                steps = Mathf.Clamp(Mathf.CeilToInt(travel / Mathf.Max(reach, 0.01f)), 1, 32);
            }
            var tr = body.transform;
            for (int i = 0; i < steps; i++)
            {
                tr.position = tr.position + (Vector3)(body.velocity * (dt / steps));
                foreach (var a in own)
                {
                    foreach (var b in solids)
                    {
                        if (!Collides(a, b))
                        {
                            continue;
                        }
                        float depth = Contact(a, b, out var n);
                        if (depth > 0f)
                        {
                            // As in Unity's solver, two moving bodies share their overlap by mass: the other takes its part in its own move.
                            var other = b.Body();
                            if (IsDynamic(other))
                            {
                                depth *= other.mass / (body.mass + other.mass);
                            }
                            tr.position = tr.position + (Vector3)(n * depth);
                            // Only the velocity into the contact normal is removed, so a body
                            // neither bounces nor loses speed along a surface, where Unity's
                            // default material has a friction of 0.4.
                            float vn = Vector2.Dot(body.velocity, n);
                            if (vn < 0f)
                            {
                                body.velocity = body.velocity - n * vn;
                            }
                        }
                    }
                }
            }
        }

        private static void Report(List<(Collider2D col, Rigidbody2D body)> live)
        {
            var triggers = new HashSet<(int, int)>();
            var contacts = new HashSet<(int, int)>();
            var messages = new List<(Collider2D, Collider2D, string)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    var (a, bodyA) = live[i];
                    var (b, bodyB) = live[j];
                    if (bodyA == bodyB || !Collides(a, b))
                    {
                        continue;
                    }
                    var key = Ordered(a.GetInstanceID(), b.GetInstanceID());
                    // Triggers only ever get OnTriggerEnter2D, and pairs that separate raise
                    // nothing; Unity also sends OnTriggerStay2D while they overlap, and
                    // OnTriggerExit2D and OnCollisionExit2D when they part.
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (Contact(a, b, out _) > 0f && triggers.Add(key) && !s_triggers.Contains(key))
                        {
                            messages.Add((a, b, "OnTriggerEnter2D"));
                        }
                    }
                    else if ((IsDynamic(bodyA) || IsDynamic(bodyB)) && Contact(a, b, out _) > -k_contactOffset && contacts.Add(key))
                    {
                        messages.Add((a, b, s_contacts.Contains(key) ? "OnCollisionStay2D" : "OnCollisionEnter2D"));
                    }
                }
            }
            s_triggers = triggers;
            s_contacts = contacts;
            foreach (var (a, b, message) in messages)
            {
                bool trigger = message == "OnTriggerEnter2D";
                Send(a, message, trigger ? (object)b : new Collision2D(b));
                Send(b, message, trigger ? (object)a : new Collision2D(a));
            }
        }

        // Unity sends these to the collider's object and to its body's object.
        private static void Send(Collider2D c, string message, object arg)
        {
            if (!c || !c.gameObject.activeInHierarchy)
            {
                return;
            }
            c.gameObject.SendMessage(message, arg);
            var body = c.Body();
            if (body != null && body.gameObject != c.gameObject)
            {
                body.gameObject.SendMessage(message, arg);
            }
        }
    }
}
