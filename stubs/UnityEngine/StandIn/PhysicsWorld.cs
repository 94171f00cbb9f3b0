// Stand-in for the Unity engine: the physics step (PhysX's part) and the queries it answers
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StandIn
{
    /// <summary>
    /// One fixed step, after the FixedUpdate pass: forces, gravity and drag change velocities; spring joints
    /// (solved implicitly, so stiff springs stay stable); frozen axes; positions move by velocity. Then
    /// non-trigger colliders whose world bounds (axis-aligned boxes) overlap are pushed apart along one axis,
    /// with restitution; trigger overlaps are found; OnTrigger* then OnCollision* messages go out.
    /// No rotation dynamics, no friction, no sleeping, no continuous collision detection.
    /// </summary>
    internal static class PhysicsWorld
    {
        /// <summary>A gap up to this counts as touching (a resting contact stays a contact).</summary>
        const float Touch = 1e-3f;

        static readonly List<Collider> s_Colliders = new List<Collider>();
        static readonly List<Rigidbody> s_Bodies = new List<Rigidbody>();
        static readonly List<Joint> s_Joints = new List<Joint>();
        /// <summary>Bit b of s_Ignore[a]: layers a and b neither collide nor trigger.</summary>
        static readonly int[] s_Ignore = new int[32];

        sealed class Shape
        {
            public Collider col;
            public Rigidbody rb;
            public bool dynamic;
            public Bounds bounds;
            public int index;
        }

        sealed class Pair
        {
            public Collider a, b;
            public Rigidbody ra, rb;
            public Vector3 relative;
            public int stamp;
        }

        static int s_Stamp;
        static readonly List<Shape> s_Shapes = new List<Shape>();
        static readonly Dictionary<Rigidbody, Vector3> s_Moves = new Dictionary<Rigidbody, Vector3>(ReferenceEqualityComparer.Instance);
        static readonly Dictionary<Rigidbody, List<Shape>> s_BodyShapes = new Dictionary<Rigidbody, List<Shape>>(ReferenceEqualityComparer.Instance);
        static readonly List<Joint> s_LiveJoints = new List<Joint>();
        static readonly Dictionary<long, Pair> s_TriggerMap = new Dictionary<long, Pair>();
        static readonly Dictionary<long, Pair> s_ContactMap = new Dictionary<long, Pair>();
        static List<Pair> s_Triggers = new List<Pair>();
        static List<Pair> s_Contacts = new List<Pair>();

        internal static void Add(Collider c) { s_Colliders.Add(c); }
        internal static void Add(Rigidbody rb) { s_Bodies.Add(rb); }
        internal static void Add(Joint j) { s_Joints.Add(j); }

        internal static void Reset()
        {
            s_Colliders.Clear();
            s_Bodies.Clear();
            s_Joints.Clear();
            Array.Clear(s_Ignore, 0, 32);
            Physics.bounceThreshold = 2f;
            s_TriggerMap.Clear();
            s_ContactMap.Clear();
            s_Triggers.Clear();
            s_Contacts.Clear();
        }

        internal static void IgnoreLayers(int a, int b, bool ignore)
        {
            if (ignore)
            {
                s_Ignore[a] |= 1 << b;
                s_Ignore[b] |= 1 << a;
            }
            else
            {
                s_Ignore[a] &= ~(1 << b);
                s_Ignore[b] &= ~(1 << a);
            }
        }

        internal static bool Ignored(int a, int b) { return (s_Ignore[a] & (1 << b)) != 0; }

        /// <summary>In the scene: not destroyed, not a prefab, not being built, active.</summary>
        static bool Live(GameObject go)
        {
            return go != null && !go.m_Destroyed && !go.m_Prefab && !go.m_Dormant && go.activeInHierarchy;
        }

        static bool Live(Collider c) { return !c.m_Destroyed && c.enabled && Live(c.m_GameObject); }

        static float Get(Vector3 v, int k) { return k == 0 ? v.x : k == 1 ? v.y : v.z; }

        static Vector3 Axis(int k, float s) { return k == 0 ? new Vector3(s, 0f, 0f) : k == 1 ? new Vector3(0f, s, 0f) : new Vector3(0f, 0f, s); }

        static bool Frozen(Rigidbody rb, int k)
        {
            return (rb.constraints & (k == 0 ? RigidbodyConstraints.FreezePositionX : k == 1 ? RigidbodyConstraints.FreezePositionY : RigidbodyConstraints.FreezePositionZ)) != 0;
        }

        static Vector3 Freeze(Vector3 v, RigidbodyConstraints c)
        {
            if ((c & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((c & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((c & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
            return v;
        }

        static bool Dynamic(Rigidbody rb) { return rb != null && !rb.isKinematic && s_Moves.ContainsKey(rb); }

        static float InverseMass(Rigidbody rb, float scale) { return Dynamic(rb) && rb.mass > 0f ? scale / rb.mass : 0f; }

        // ---- the step ----

        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            s_Stamp++;
            s_Colliders.RemoveAll(c => c.m_Destroyed);
            s_Bodies.RemoveAll(b => b.m_Destroyed);
            s_Joints.RemoveAll(j => j.m_Destroyed);

            // Velocities: accumulated forces, gravity, then drag as PhysX damps (v *= 1 - drag * dt).
            s_Moves.Clear();
            foreach (Rigidbody rb in s_Bodies.ToArray())
            {
                if (!Live(rb.m_GameObject)) continue;
                Vector3 force = rb.m_Force, acceleration = rb.m_Acceleration;
                rb.m_Force = Vector3.zero;
                rb.m_Acceleration = Vector3.zero;
                if (rb.isKinematic) continue;
                Vector3 v = rb.velocity + (force / rb.mass + acceleration + (rb.useGravity ? Physics.gravity : Vector3.zero)) * dt;
                rb.velocity = v * Mathf.Max(0f, 1f - rb.drag * dt);
                s_Moves[rb] = Vector3.zero;
            }

            s_LiveJoints.Clear();
            foreach (Joint j in s_Joints.ToArray())
            {
                if (!Live(j.m_GameObject)) continue;
                s_LiveJoints.Add(j);
                if (j is SpringJoint sj) Spring(sj, dt);
            }

            // Positions.
            foreach (Rigidbody rb in new List<Rigidbody>(s_Moves.Keys))
            {
                rb.velocity = Freeze(rb.velocity, rb.constraints);
                Vector3 move = rb.velocity * dt;
                if (move.sqrMagnitude > 0f) rb.transform.position = rb.transform.position + move;
                s_Moves[rb] = move;
            }

            Collect();
            List<Shape[]> contacts = new List<Shape[]>(), triggers = new List<Shape[]>();
            BroadPhase(contacts, triggers);

            List<Pair> touching = new List<Pair>();
            foreach (Shape[] p in contacts)
            {
                Vector3 relative;
                if (Contact(p[0], p[1], out relative)) touching.Add(new Pair { a = p[0].col, b = p[1].col, ra = p[0].rb, rb = p[1].rb, relative = relative });
            }
            List<Pair> overlapping = new List<Pair>();
            foreach (Shape[] p in triggers)
            {
                if (p[0].bounds.Intersects(p[1].bounds)) overlapping.Add(new Pair { a = p[0].col, b = p[1].col, ra = p[0].rb, rb = p[1].rb });
            }

            List<Pair> enter, exit;
            s_Triggers = Track(s_TriggerMap, s_Triggers, overlapping, out enter, out exit);
            foreach (Pair p in exit) SendTrigger(p, "OnTriggerExit");
            foreach (Pair p in enter) SendTrigger(p, "OnTriggerEnter");
            foreach (Pair p in s_Triggers.ToArray()) SendTrigger(p, "OnTriggerStay");

            s_Contacts = Track(s_ContactMap, s_Contacts, touching, out enter, out exit);
            foreach (Pair p in exit) SendCollision(p, "OnCollisionExit");
            foreach (Pair p in s_Contacts.ToArray()) SendCollision(p, enter.Contains(p) ? "OnCollisionEnter" : "OnCollisionStay");
        }

        /// <summary>
        /// Pulls the joint's anchor toward the connected anchor when their distance leaves [min - tolerance,
        /// max + tolerance], along the line between them, as a spring and damper on the relative velocity.
        /// Implicit Euler: u' = (u - dt k e / m) / (1 + dt c / m + dt^2 k / m), m the pair's effective mass.
        /// </summary>
        static void Spring(SpringJoint j, float dt)
        {
            Rigidbody a = j.GetComponent<Rigidbody>();
            Rigidbody b = j.connectedBody;
            if (a == null) return;
            Vector3 pa = a.transform.TransformPoint(j.anchor);
            if (j.autoConfigureConnectedAnchor && (!j.m_Configured || !ReferenceEquals(j.m_ConfiguredFor, b)))
            {
                j.connectedAnchor = b != null ? b.transform.InverseTransformPoint(pa) : pa;
                j.m_Configured = true;
                j.m_ConfiguredFor = b;
            }
            Vector3 pb = b != null ? b.transform.TransformPoint(j.connectedAnchor) : j.connectedAnchor;
            Vector3 d = pa - pb;
            float dist = d.magnitude, error;
            if (dist > j.maxDistance + j.tolerance) error = dist - j.maxDistance;
            else if (dist < j.minDistance - j.tolerance && dist > 1e-6f) error = dist - j.minDistance;
            else return;
            Vector3 n = d / dist;
            float wa = InverseMass(a, j.massScale), wb = InverseMass(b, j.connectedMassScale);
            if (wa + wb <= 0f) return;
            float m = 1f / (wa + wb);
            Vector3 va = Dynamic(a) ? a.velocity : Vector3.zero, vb = Dynamic(b) ? b.velocity : Vector3.zero;
            float u = Vector3.Dot(va - vb, n);
            float u2 = (u - dt * j.spring * error / m) / (1f + dt * j.damper / m + dt * dt * j.spring / m);
            float impulse = m * (u2 - u);
            if (wa > 0f) a.velocity = va + n * (impulse * wa);
            if (wb > 0f) b.velocity = vb - n * (impulse * wb);
        }

        /// <summary>The enabled colliders of active objects with their world bounds after the move.</summary>
        static void Collect()
        {
            s_Shapes.Clear();
            s_BodyShapes.Clear();
            foreach (Collider c in s_Colliders)
            {
                if (!Live(c)) continue;
                Rigidbody rb = c.attachedRigidbody;
                Shape s = new Shape { col = c, rb = rb, dynamic = Dynamic(rb), bounds = c.WorldBounds(), index = s_Shapes.Count };
                s_Shapes.Add(s);
                if (rb == null) continue;
                List<Shape> list;
                if (!s_BodyShapes.TryGetValue(rb, out list)) s_BodyShapes[rb] = list = new List<Shape>();
                list.Add(s);
            }
        }

        /// <summary>Pairs whose boxes overlap on x (sweep over the sorted minimum), filtered as the engine filters.</summary>
        static void BroadPhase(List<Shape[]> contacts, List<Shape[]> triggers)
        {
            Shape[] sorted = s_Shapes.ToArray();
            Array.Sort(sorted, (p, q) =>
            {
                int c = p.bounds.min.x.CompareTo(q.bounds.min.x);
                return c != 0 ? c : p.index.CompareTo(q.index);
            });
            for (int i = 0; i < sorted.Length; i++)
            {
                Shape s = sorted[i];
                float maxX = s.bounds.max.x + Touch;
                for (int k = i + 1; k < sorted.Length && sorted[k].bounds.min.x <= maxX; k++)
                {
                    Shape t = sorted[k];
                    if (s.rb != null && ReferenceEquals(s.rb, t.rb)) continue;
                    if (Ignored(s.col.m_GameObject.layer, t.col.m_GameObject.layer)) continue;
                    Shape[] pair = s.index < t.index ? new[] { s, t } : new[] { t, s };
                    if (s.col.isTrigger || t.col.isTrigger)
                    {
                        if (s.rb != null || t.rb != null) triggers.Add(pair);
                    }
                    else if ((s.dynamic || t.dynamic) && !Jointed(s.rb, t.rb)) contacts.Add(pair);
                }
            }
            Comparison<Shape[]> order = (p, q) =>
            {
                int c = p[0].index.CompareTo(q[0].index);
                return c != 0 ? c : p[1].index.CompareTo(q[1].index);
            };
            contacts.Sort(order);
            triggers.Sort(order);
        }

        /// <summary>Bodies joined by a joint that has enableCollision off do not collide.</summary>
        static bool Jointed(Rigidbody a, Rigidbody b)
        {
            if (a == null || b == null) return false;
            foreach (Joint j in s_LiveJoints)
            {
                if (j.enableCollision) continue;
                Rigidbody own = j.GetComponent<Rigidbody>(), other = j.connectedBody;
                if ((ReferenceEquals(own, a) && ReferenceEquals(other, b)) || (ReferenceEquals(own, b) && ReferenceEquals(other, a))) return true;
            }
            return false;
        }

        /// <summary>
        /// Touching or overlapping boxes are a contact. Overlapping ones are pushed apart along the axis on which
        /// they were apart before this step's move (the least deep of those; else the least deep of all),
        /// split by inverse mass, and lose the approaching speed along it, with restitution above the bounce
        /// threshold (bounciness of the two materials averaged).
        /// </summary>
        static bool Contact(Shape sa, Shape sb, out Vector3 relative)
        {
            Bounds a = sa.bounds, b = sb.bounds;
            Vector3 va = sa.dynamic ? sa.rb.velocity : Vector3.zero, vb = sb.dynamic ? sb.rb.velocity : Vector3.zero;
            relative = vb - va;
            Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
            Vector3 ma = sa.dynamic ? s_Moves[sa.rb] : Vector3.zero, mb = sb.dynamic ? s_Moves[sb.rb] : Vector3.zero;
            int axis = -1, any = -1;
            float depth = 0f, anyDepth = 0f, sign = 0f, anySign = 0f;
            for (int k = 0; k < 3; k++)
            {
                float below = Get(amax, k) - Get(bmin, k), above = Get(bmax, k) - Get(amin, k);
                float pen = Mathf.Min(below, above);
                if (pen < -Touch) return false;
                float s = below < above ? -1f : 1f;
                if (any < 0 || pen < anyDepth) { any = k; anyDepth = pen; anySign = s; }
                // Apart before the move: a was below b (or above) on this axis.
                float wasBelow = below - (Get(ma, k) - Get(mb, k)), wasAbove = above + (Get(ma, k) - Get(mb, k));
                if (wasBelow <= Touch || wasAbove <= Touch)
                {
                    s = wasBelow <= Touch ? -1f : 1f;
                    pen = s < 0f ? below : above;
                    if (axis < 0 || pen < depth) { axis = k; depth = pen; sign = s; }
                }
            }
            if (axis < 0) { axis = any; depth = anyDepth; sign = anySign; }
            if (depth <= 0f) return true;

            float wa = sa.dynamic && !Frozen(sa.rb, axis) && sa.rb.mass > 0f ? 1f / sa.rb.mass : 0f;
            float wb = sb.dynamic && !Frozen(sb.rb, axis) && sb.rb.mass > 0f ? 1f / sb.rb.mass : 0f;
            if (wa + wb <= 0f) return true;
            Vector3 n = Axis(axis, sign);
            if (wa > 0f) Shift(sa.rb, n * (depth * wa / (wa + wb)));
            if (wb > 0f) Shift(sb.rb, n * (-depth * wb / (wa + wb)));

            float vn = Vector3.Dot(va - vb, n);
            if (vn < 0f)
            {
                float e = -vn > Physics.bounceThreshold ? (Bounciness(sa.col) + Bounciness(sb.col)) * 0.5f : 0f;
                float j = -(1f + e) * vn / (wa + wb);
                if (wa > 0f) sa.rb.velocity = va + n * (j * wa);
                if (wb > 0f) sb.rb.velocity = vb - n * (j * wb);
            }
            return true;
        }

        static float Bounciness(Collider c) { return c.sharedMaterial != null ? c.sharedMaterial.bounciness : 0f; }

        /// <summary>Moves a body and the boxes of its colliders.</summary>
        static void Shift(Rigidbody rb, Vector3 delta)
        {
            rb.transform.position = rb.transform.position + delta;
            s_Moves[rb] = s_Moves[rb] + delta;
            foreach (Shape s in s_BodyShapes[rb])
            {
                Bounds b = s.bounds;
                b.center += delta;
                s.bounds = b;
            }
        }

        static long Key(Collider a, Collider b) { return ((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID(); }

        /// <summary>This step's pairs against the last step's: the new ones, the ended ones (not when a side is gone, disabled or inactive: the engine sends nothing then).</summary>
        static List<Pair> Track(Dictionary<long, Pair> map, List<Pair> before, List<Pair> now, out List<Pair> enter, out List<Pair> exit)
        {
            enter = new List<Pair>();
            exit = new List<Pair>();
            List<Pair> current = new List<Pair>();
            foreach (Pair p in now)
            {
                Pair old;
                long key = Key(p.a, p.b);
                if (map.TryGetValue(key, out old))
                {
                    old.relative = p.relative;
                    old.stamp = s_Stamp;
                    continue;
                }
                p.stamp = s_Stamp;
                map[key] = p;
                enter.Add(p);
            }
            foreach (Pair p in before)
            {
                if (p.stamp == s_Stamp) current.Add(p);
                else
                {
                    map.Remove(Key(p.a, p.b));
                    if (Live(p.a) && Live(p.b)) exit.Add(p);
                }
            }
            current.AddRange(enter);
            return current;
        }

        /// <summary>To each collider's object and, if another, its Rigidbody's object, with the other collider.</summary>
        static void SendTrigger(Pair p, string message)
        {
            Engine.SendMessage(p.a.m_GameObject, message, p.b);
            if (p.ra != null && p.ra.m_GameObject != p.a.m_GameObject) Engine.SendMessage(p.ra.m_GameObject, message, p.b);
            Engine.SendMessage(p.b.m_GameObject, message, p.a);
            if (p.rb != null && p.rb.m_GameObject != p.b.m_GameObject) Engine.SendMessage(p.rb.m_GameObject, message, p.a);
        }

        /// <summary>To each side's Rigidbody object (its collider's when it has none), about the other side.</summary>
        static void SendCollision(Pair p, string message)
        {
            Engine.SendMessage(p.ra != null ? p.ra.m_GameObject : p.a.m_GameObject, message,
                new Collision { collider = p.b, rigidbody = p.rb, relativeVelocity = p.relative });
            Engine.SendMessage(p.rb != null ? p.rb.m_GameObject : p.b.m_GameObject, message,
                new Collision { collider = p.a, rigidbody = p.ra, relativeVelocity = -p.relative });
        }

        // ---- queries ----

        /// <summary>
        /// The nearest collider (triggers too) on the mask that a box of half size `half` moving from `center`
        /// along `direction` (normalized) meets within maxDistance; colliders it starts inside are not found.
        /// </summary>
        internal static bool Sweep(Vector3 center, Vector3 half, Vector3 direction, float maxDistance, int layerMask, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            bool found = false;
            foreach (Collider c in s_Colliders)
            {
                if (c.m_Destroyed || (layerMask & (1 << c.m_GameObject.layer)) == 0 || !Live(c)) continue;
                Bounds b = c.WorldBounds();
                Vector3 min = b.min - half, max = b.max + half;
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                int axis = -1;
                bool miss = false;
                for (int k = 0; k < 3 && !miss; k++)
                {
                    float o = Get(center, k), d = Get(direction, k), lo = Get(min, k), hi = Get(max, k);
                    if (Mathf.Abs(d) < 1e-9f)
                    {
                        if (o < lo || o > hi) miss = true;
                        continue;
                    }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                    if (t1 > enter) { enter = t1; axis = k; }
                    if (t2 < exit) exit = t2;
                }
                if (miss || axis < 0 || enter < 0f || enter > exit || enter > maxDistance) continue;
                if (found && enter >= hit.distance) continue;
                found = true;
                Vector3 at = center + direction * enter;
                Vector3 normal = Axis(axis, Get(direction, axis) > 0f ? -1f : 1f);
                Vector3 point = new Vector3(Mathf.Clamp(at.x, b.min.x, b.max.x), Mathf.Clamp(at.y, b.min.y, b.max.y), Mathf.Clamp(at.z, b.min.z, b.max.z));
                hit = new RaycastHit { collider = c, point = point, normal = normal, distance = enter };
            }
            return found;
        }
    }
}
