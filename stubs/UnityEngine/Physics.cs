// Stand-in for UnityEngine's physics (colliders, Rigidbody, joints, Physics queries, the physics step): plain and deterministic, every collider is an axis-aligned box in world space.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1 }
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }
    public enum RigidbodyInterpolation { None = 0 }
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezeRotation = 112
    }

    public class PhysicMaterial : Object
    {
        public PhysicMaterial() { }
    }

    public abstract class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool isTrigger;
        public PhysicMaterial material;
        internal Vector3 bmin, bmax; // box during a physics step
        internal Rigidbody rb;       // attached body during a physics step
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; !ReferenceEquals(t, null); t = t.m_Parent) { var r = t.go.GetComponent<Rigidbody>(); if (r != null) return r; }
                return null;
            }
        }
        internal bool Live => !destroyed && m_Enabled && go.activeInHierarchy;
        /// <summary>
        /// Every collider shape becomes one axis-aligned box in world space here. Raycasts, overlap
        /// tests, contacts and the push-out in Integrate all use that box. Unity instead tests the
        /// exact sphere, capsule or rotated box, so here a rotated box or a capsule is hit over a
        /// larger volume than in Unity.
        /// </summary>
        internal abstract void Box(out Vector3 min, out Vector3 max);

        internal static void Extend(Vector3 c, Vector3 e, out Vector3 min, out Vector3 max) { min = c - e; max = c + e; }
        static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
        // world box of an oriented local box
        internal void OrientedBox(Vector3 center, Vector3 half, out Vector3 min, out Vector3 max)
        {
            var t = transform;
            var r = t.rotation;
            var s = Abs(t.lossyScale);
            var e = Abs(r * new Vector3(s.x * half.x, 0, 0)) + Abs(r * new Vector3(0, s.y * half.y, 0)) + Abs(r * new Vector3(0, 0, s.z * half.z));
            Extend(t.TransformPoint(center), e, out min, out max);
        }
        internal static Vector3 AbsScale(Transform t) => Abs(t.lossyScale);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override void Box(out Vector3 min, out Vector3 max) => OrientedBox(center, size * 0.5f, out min, out max);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override void Box(out Vector3 min, out Vector3 max)
        {
            var s = AbsScale(transform);
            var r = radius * Math.Max(s.x, Math.Max(s.y, s.z));
            Extend(transform.TransformPoint(center), new Vector3(r, r, r), out min, out max);
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2;
        public int direction = 1;
        internal override void Box(out Vector3 min, out Vector3 max)
        {
            var s = AbsScale(transform);
            int d = Mathf.Clamp(direction, 0, 2);
            var r = radius * Math.Max(s[(d + 1) % 3], s[(d + 2) % 3]);
            var h = Math.Max(height * s[d] * 0.5f, r) - r;
            var axis = transform.rotation * (d == 0 ? Vector3.right : d == 1 ? Vector3.up : Vector3.forward) * h;
            Extend(transform.TransformPoint(center), new Vector3(Math.Abs(axis.x) + r, Math.Abs(axis.y) + r, Math.Abs(axis.z) + r), out min, out max);
        }
    }

    public class Rigidbody : Component
    {
        const float Friction = 0.6f;
        public float mass = 1, drag, angularDrag = 0.05f;
        public bool useGravity = true, isKinematic, detectCollisions = true;
        public RigidbodyConstraints constraints;
        public RigidbodyInterpolation interpolation;
        Vector3 m_Velocity, m_AngularVelocity;
        public Vector3 velocity { get => m_Velocity; set => m_Velocity = value; }
        /// <summary>
        /// The rotation is set at once here, unlike Unity, which applies MoveRotation during the
        /// next physics step.
        /// </summary>
        public void MoveRotation(Quaternion rot) => transform.rotation = rot;
        internal void Stop() => m_Velocity = m_AngularVelocity = Vector3.zero;

        Vector3 Delta(Vector3 f, ForceMode mode) =>
            mode == ForceMode.Force ? f / JoinedMass * Time.fixedDeltaTime :
            mode == ForceMode.Impulse ? f / JoinedMass : f;
        // Joints here are stiff: a body joined to a moving one rides along with it through the hierarchy,
        // and a push on a body moves the whole of what is joined to it.
        internal bool Joined { get { var j = go.GetComponent<Joint>(); return j != null && j.connectedBody != null && !j.connectedBody.isKinematic; } }
        float JoinedMass
        {
            get
            {
                float m = mass;
                foreach (var b in GetComponentsInChildren<Rigidbody>()) if (b != this && !b.isKinematic && b.Joined) m += b.mass;
                return m;
            }
        }
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { if (!isKinematic) m_Velocity += Delta(force, mode); }
        /// <summary>
        /// The position is ignored, so no torque results, unlike Unity, where a force away from the
        /// centre of mass also turns the body.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) => AddForce(force, mode);
        /// <summary>
        /// Torque is divided by the mass of the body and of what is joined to it, with no inertia
        /// tensor, unlike Unity.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { if (!isKinematic) m_AngularVelocity += Delta(torque, mode); }
        // an impulse away from the (lowered) explosion point, fading to nothing at the radius
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            var p = transform.position;
            var dist = Vector3.Distance(p, explosionPosition);
            if (explosionRadius > 0 && dist > explosionRadius) return;
            var d = p - (explosionPosition - Vector3.up * upwardsModifier);
            var dir = d.sqrMagnitude > 1e-12f ? d.normalized : Vector3.up;
            // The mode argument is ignored, so the change is always applied as an impulse on the
            // joined mass, unlike Unity, which honours ForceMode here.
            m_Velocity += dir * (explosionForce * (explosionRadius > 0 ? 1 - dist / explosionRadius : 1) / JoinedMass);
        }

        internal void Integrate(float dt, List<Collider> statics)
        {
            var v = m_Velocity;
            if (useGravity) v += Physics.gravity * dt;
            v *= Mathf.Clamp01(1 - drag * dt);
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
            var w = m_AngularVelocity * Mathf.Clamp01(1 - angularDrag * dt);
            if ((constraints & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0;
            if ((constraints & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0;
            if ((constraints & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0;
            m_AngularVelocity = w;
            var t = transform;
            t.position += v * dt;
            if (w.sqrMagnitude > 1e-12f) t.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * t.rotation;
            // Only collisions with solid colliders that have no Rigidbody are resolved, and only
            // for colliders on the body's own object. Two moving bodies therefore pass through
            // each other, unlike Unity.
            if (detectCollisions)
            {
                // push own solid colliders out of static geometry along the axis of least penetration
                var own = new List<Collider>();
                bool grounded = false;
                foreach (var c in go.components) if (c is Collider col && col.Live && !col.isTrigger) own.Add(col);
                for (int iter = 0; iter < 4 && own.Count > 0; iter++)
                {
                    bool moved = false;
                    foreach (var oc in own)
                    {
                        oc.Box(out var a, out var b);
                        foreach (var s in statics)
                        {
                            if (!(a.x < s.bmax.x && b.x > s.bmin.x && a.y < s.bmax.y && b.y > s.bmin.y && a.z < s.bmax.z && b.z > s.bmin.z)) continue;
                            var best = Vector3.zero;
                            float bestLen = float.MaxValue;
                            for (int i = 0; i < 3; i++)
                            {
                                float up = s.bmax[i] - a[i], down = b[i] - s.bmin[i];
                                if (up < bestLen) { bestLen = up; best = Vector3.zero; best[i] = up; }
                                if (down < bestLen) { bestLen = down; best = Vector3.zero; best[i] = -down; }
                            }
                            t.position += best;
                            a += best; b += best;
                            var n = best.normalized;
                            var into = Vector3.Dot(v, n);
                            if (into < 0) v -= n * into;
                            grounded |= n.y > 0.5f;
                            moved = true;
                        }
                    }
                    if (!moved) break;
                }
                // resting on the ground: friction (Unity's default 0.6) slows the sliding
                var slide = new Vector3(v.x, 0, v.z);
                // Friction is applied only after a push-out whose normal points up, and it uses
                // the fixed 0.6 whatever PhysicMaterial is set, unlike Unity, which combines the
                // materials of both colliders.
                if (grounded && slide.magnitude > 0) v -= slide * (Math.Min(slide.magnitude, Friction * Physics.gravity.magnitude * dt) / slide.magnitude);
            }
            m_Velocity = v;
        }
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody;
        public Vector3 anchor, axis = Vector3.right;
        public float breakForce = float.PositiveInfinity, breakTorque = float.PositiveInfinity;
    }

    [RequireComponent(typeof(Rigidbody))]
    public class CharacterJoint : Joint
    {
        public Vector3 swingAxis = Vector3.up;
        public SoftJointLimit lowTwistLimit, highTwistLimit, swing1Limit, swing2Limit;
        public SoftJointLimitSpring twistLimitSpring, swingLimitSpring;
    }

    public struct SoftJointLimit { public float limit, bounciness; }
    public struct SoftJointLimitSpring { public float spring, damper; }

    public class Collision
    {
        readonly Collider other;
        internal Collision(Collider other) { this.other = other; }
        /// <summary>
        /// Only the other object is carried, with no contact points, impulse or relative velocity
        /// as Unity gives.
        /// </summary>
        public GameObject gameObject => other.gameObject;
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        public Vector3 point, normal;
        public float distance;
        public Collider collider => m_Collider;
        public Transform transform => m_Collider == null ? null : m_Collider.transform;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5, AllLayers = -1;
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        const float Skin = 0.01f;
        static Dictionary<long, (Collider a, Collider b)> triggers = new Dictionary<long, (Collider, Collider)>(), contacts = new Dictionary<long, (Collider, Collider)>();

        internal static void Reset()
        {
            gravity = new Vector3(0, -9.81f, 0);
            triggers.Clear(); contacts.Clear();
        }

        static bool Eligible(Collider c, int mask, QueryTriggerInteraction q) =>
            c.Live && (mask & (1 << c.go.layer)) != 0 &&
            (!c.isTrigger || q == QueryTriggerInteraction.Collide || q == QueryTriggerInteraction.UseGlobal);

        // slab test; a ray starting inside the box does not hit it
        static bool RayBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t, out Vector3 n)
        {
            t = 0; n = Vector3.zero;
            if (o.x > min.x && o.x < max.x && o.y > min.y && o.y < max.y && o.z > min.z && o.z < max.z) return false;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f) { if (o[i] < min[i] || o[i] > max[i]) return false; continue; }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                var face = Vector3.zero;
                face[i] = t1 < t2 ? -1 : 1;
                if (Math.Min(t1, t2) > tmin) { tmin = Math.Min(t1, t2); n = face; }
                tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            if (tmax < tmin || tmax < 0 || tmin < 0) return false;
            t = tmin;
            return true;
        }

        static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int mask, QueryTriggerInteraction q)
        {
            var hits = new List<RaycastHit>();
            var d = direction.normalized;
            if (d.sqrMagnitude == 0) return hits;
            foreach (var c in Runtime.colliders)
            {
                if (!Eligible(c, mask, q)) continue;
                c.Box(out var min, out var max);
                if (RayBox(origin, d, min, max, out var t, out var n) && t <= maxDistance)
                    hits.Add(new RaycastHit { m_Collider = c, point = origin + d * t, normal = n, distance = t });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var h = Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = h.Count > 0 ? h[0] : default;
            return h.Count > 0;
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction).ToArray();

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var l = new List<Collider>();
            foreach (var c in Runtime.colliders)
            {
                if (!Eligible(c, layerMask, queryTriggerInteraction)) continue;
                c.Box(out var min, out var max);
                if ((Vector3.Max(min, Vector3.Min(position, max)) - position).sqrMagnitude <= radius * radius) l.Add(c);
            }
            return l.ToArray();
        }

        static bool Overlap(Collider a, Collider b, float skin) =>
            a.bmin.x < b.bmax.x + skin && b.bmin.x < a.bmax.x + skin && a.bmin.y < b.bmax.y + skin && b.bmin.y < a.bmax.y + skin && a.bmin.z < b.bmax.z + skin && b.bmin.z < a.bmax.z + skin;
        static long Key(Collider a, Collider b) => ((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID();
        /// <summary>
        /// A collider counts as moving only when its Rigidbody is on its own object. So a collider
        /// on a child of a body makes no contact with static geometry, unlike Unity's compound
        /// colliders.
        /// </summary>
        static bool Dynamic(Collider c) => c.rb != null && !c.rb.isKinematic && c.rb.detectCollisions && ReferenceEquals(c.rb.go, c.go);

        static void Notify(string msg, Collider self, object arg)
        {
            if (self.destroyed || self.go.destroyed) return;
            Runtime.Send(self.go, msg, arg);
            var rb = self.attachedRigidbody;
            if (rb != null && !ReferenceEquals(rb.go, self.go)) Runtime.Send(rb.go, msg, arg);
        }

        internal static void Step(float dt)
        {
            var live = new List<Collider>();
            foreach (var c in Runtime.colliders) if (c.Live) { c.rb = c.attachedRigidbody; live.Add(c); }
            var statics = new List<Collider>();
            foreach (var c in live) if (!c.isTrigger && c.rb == null) { c.Box(out c.bmin, out c.bmax); statics.Add(c); }
            foreach (var b in Runtime.bodies.ToArray())
                if (!b.destroyed && !b.isKinematic && b.go.activeInHierarchy && !b.Joined) b.Integrate(dt, statics);

            // pairs by sweeping along x
            foreach (var c in live) c.Box(out c.bmin, out c.bmax);
            live.Sort((a, b) => a.bmin.x.CompareTo(b.bmin.x));
            var newTriggers = new Dictionary<long, (Collider, Collider)>();
            var newContacts = new Dictionary<long, (Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
            {
                var a = live[i];
                for (int j = i + 1; j < live.Count && live[j].bmin.x < a.bmax.x + Skin; j++)
                {
                    var b = live[j];
                    if (a.rb != null && ReferenceEquals(a.rb, b.rb)) continue;
                    var (x, y) = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
                    if (a.isTrigger || b.isTrigger)
                    {
                        if ((a.rb != null || b.rb != null) && Overlap(a, b, 0)) newTriggers[Key(x, y)] = (x, y);
                    }
                    else if ((Dynamic(a) || Dynamic(b)) && Overlap(a, b, Skin)) newContacts[Key(x, y)] = (x, y);
                }
            }
            var oldTriggers = triggers;
            triggers = newTriggers;
            foreach (var kv in newTriggers)
            {
                var msg = oldTriggers.ContainsKey(kv.Key) ? "OnTriggerStay" : "OnTriggerEnter";
                Notify(msg, kv.Value.Item1, kv.Value.Item2);
                Notify(msg, kv.Value.Item2, kv.Value.Item1);
            }
            foreach (var kv in oldTriggers)
                if (!newTriggers.ContainsKey(kv.Key))
                {
                    Notify("OnTriggerExit", kv.Value.a, kv.Value.b);
                    Notify("OnTriggerExit", kv.Value.b, kv.Value.a);
                }
            var oldContacts = contacts;
            contacts = newContacts;
            // Solid contacts send only OnCollisionEnter here; no OnCollisionStay or
            // OnCollisionExit follows, unlike Unity.
            foreach (var kv in newContacts)
                if (!oldContacts.ContainsKey(kv.Key))
                {
                    var (a, b) = kv.Value;
                    Notify("OnCollisionEnter", a, new Collision(b));
                    Notify("OnCollisionEnter", b, new Collision(a));
                }
        }
    }
}
