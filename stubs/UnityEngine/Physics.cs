// Stand-in for Unity's physics, plain: Rigidbody (forces, drag, torque, no gravity), Box/Capsule/
// Sphere colliders taken as world-space spheres, trigger enter/stay/exit and collision stay/exit
// messages (none for a contact ended by switching a side off), and push-out of overlapping solid
// colliders with contact friction.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag;
        public float maxAngularVelocity = 7f;
        public bool isKinematic;
        internal Vector3 _velocity, _angular, _acceleration, _deltaV, _angularAcceleration, _deltaW;

        public Vector3 velocity { get => _velocity; set => _velocity = value; }
        public Vector3 angularVelocity { get => _angular; set => _angular = value; }

        /// <summary>Applied at the next fixed step: Force F/mass*dt, Acceleration a*dt, Impulse F/mass,
        /// VelocityChange v. Ignored on kinematic bodies.</summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            Accumulate(force, mode, ref _acceleration, ref _deltaV);
        }

        /// <summary>Torque about the body's own axes (unit inertia), added to the angular velocity.</summary>
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            Accumulate(transform.rotation * torque, mode, ref _angularAcceleration, ref _deltaW);
        }

        void Accumulate(Vector3 v, ForceMode mode, ref Vector3 perSecond, ref Vector3 now)
        {
            float m = mass > 0 ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force: perSecond += v / m; break;
                case ForceMode.Acceleration: perSecond += v; break;
                case ForceMode.Impulse: now += v / m; break;
                default: now += v; break;
            }
        }

        internal void Integrate(float dt)
        {
            _velocity += _acceleration * dt + _deltaV;
            _angular += _angularAcceleration * dt + _deltaW;
            _acceleration = _deltaV = _angularAcceleration = _deltaW = Vector3.zero;
            _velocity *= Math.Max(0f, 1f - drag * dt);
            _angular *= Math.Max(0f, 1f - 0.05f * dt);   // Unity's default angular drag
            if (_angular.magnitude > maxAngularVelocity) _angular = _angular.normalized * maxAngularVelocity;
            Transform t = transform;
            if (_velocity.sqrMagnitude > 0) t.position += _velocity * dt;
            float w = _angular.magnitude;
            if (w > 0) t.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, _angular / w) * t.rotation;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
        internal virtual float Extent => 0.5f;

        internal Rigidbody Body()
        {
            for (Transform t = transform; !ReferenceEquals(t, null); t = t._parent)
            {
                Rigidbody body = t._go.GetComponent<Rigidbody>();
                if (!ReferenceEquals(body, null)) return body;
            }
            return null;
        }

        internal Vector3 WorldCenter => transform.TransformPoint(center);

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return Extent * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override float Extent => Math.Max(size.x, Math.Max(size.y, size.z)) / 2f;
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        internal override float Extent => Math.Max(radius, height / 2f);
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override float Extent => radius;
    }

    /// <summary>What OnCollisionStay/Exit receive: the other side.</summary>
    public class Collision
    {
        readonly Rigidbody _body;

        internal Collision(Collider other, Rigidbody otherBody)
        {
            collider = other;
            _body = otherBody;
        }

        public Collider collider { get; }
        public GameObject gameObject => ReferenceEquals(_body, null) ? collider.gameObject : _body.gameObject;
        public Transform transform => gameObject.transform;
    }

    static class Physics
    {
        const float Touch = 0.05f;   // solid contact keeps "touching" this close, so resting bodies stay in contact

        sealed class Shape { public Collider c; public Rigidbody body; public Vector3 p; public float r; }
        sealed class Contact { public Shape a, b; public bool trigger; }

        static Dictionary<long, Contact> s_Contacts = new Dictionary<long, Contact>();

        internal static void Reset() => s_Contacts = new Dictionary<long, Contact>();

        static bool Dynamic(Rigidbody b) => !ReferenceEquals(b, null) && !b.isKinematic;

        internal static void Simulate(float dt)
        {
            foreach (Rigidbody body in EngineLoop.bodies.ToArray())
                if (!body._destroyed && !body.isKinematic && body.gameObject.activeInHierarchy)
                    body.Integrate(dt);

            var shapes = new List<Shape>();
            foreach (Collider c in EngineLoop.colliders)
                if (On(c))
                    shapes.Add(new Shape { c = c, body = c.Body(), p = c.WorldCenter, r = c.WorldRadius });
            shapes.Sort((s, t) => (s.p.x - s.r).CompareTo(t.p.x - t.r));

            var now = new Dictionary<long, Contact>();
            var order = new List<Contact>();
            for (int i = 0; i < shapes.Count; i++)
            {
                Shape a = shapes[i];
                for (int j = i + 1; j < shapes.Count && shapes[j].p.x - shapes[j].r <= a.p.x + a.r + Touch; j++)
                {
                    Shape b = shapes[j];
                    if (ReferenceEquals(a.body, b.body)) continue;   // one body, or no body at all
                    bool trigger = a.c.isTrigger || b.c.isTrigger;
                    if (!trigger && !Dynamic(a.body) && !Dynamic(b.body)) continue;
                    float reach = a.r + b.r + (trigger ? 0f : Touch);
                    if ((a.p - b.p).sqrMagnitude >= reach * reach) continue;
                    if (!trigger) PushApart(a, b);
                    var contact = new Contact { a = a, b = b, trigger = trigger };
                    long key = Key(a.c, b.c);
                    now[key] = contact;
                    order.Add(contact);
                }
            }

            Dictionary<long, Contact> before = s_Contacts;
            s_Contacts = now;
            foreach (Contact k in order)
            {
                if (k.trigger) Notify(k, before.ContainsKey(Key(k.a.c, k.b.c)) ? Msg.OnTriggerStay : Msg.OnTriggerEnter);
                else Notify(k, Msg.OnCollisionStay);
            }
            // As in Unity, a contact that ends because a side was disabled, deactivated or destroyed sends no exit.
            foreach (KeyValuePair<long, Contact> old in before)
                if (!now.ContainsKey(old.Key) && On(old.Value.a.c) && On(old.Value.b.c))
                    Notify(old.Value, old.Value.trigger ? Msg.OnTriggerExit : Msg.OnCollisionExit);
        }

        static bool On(Collider c) => !c._destroyed && c.enabled && c.gameObject.activeInHierarchy;

        static long Key(Collider a, Collider b) =>
            a._id < b._id ? ((long)a._id << 32) | (uint)b._id : ((long)b._id << 32) | (uint)a._id;

        // Moves the dynamic side(s) out along the centre line and cuts the velocity into the other.
        static void PushApart(Shape a, Shape b)
        {
            Vector3 pa = a.c.WorldCenter, pb = b.c.WorldCenter;   // earlier pushes may have moved them
            Vector3 d = pb - pa;
            float dist = d.magnitude, overlap = a.r + b.r - dist;
            Vector3 n = dist > 1e-6f ? d / dist : Vector3.up;
            bool da = Dynamic(a.body), db = Dynamic(b.body);
            if (overlap > 0)
            {
                float share = da && db ? overlap / 2f : overlap;
                if (da) a.body.transform.position -= n * share;
                if (db) b.body.transform.position += n * share;
            }
            if (da) Stop(a.body, n);
            if (db) Stop(b.body, -n);
        }

        // Cuts the velocity into the other side and, as friction (Unity's default 0.6), slows the
        // sliding part by 0.6 of the cut.
        static void Stop(Rigidbody body, Vector3 n)
        {
            float into = Vector3.Dot(body._velocity, n);
            if (into <= 0) return;
            Vector3 slide = body._velocity - n * into;
            float m = slide.magnitude, cut = Math.Min(m, 0.6f * into);
            body._velocity = m > 1e-6f ? slide * ((m - cut) / m) : Vector3.zero;
        }

        // Each collider's object hears about the other, and so does its body's object when that is another one.
        static void Notify(Contact k, Msg msg)
        {
            Tell(k.a, k.b, msg);
            Tell(k.b, k.a, msg);
        }

        static void Tell(Shape self, Shape other, Msg msg)
        {
            object arg = msg == Msg.OnCollisionStay || msg == Msg.OnCollisionExit ? new Collision(other.c, other.body) : (object)other.c;
            EngineLoop.SendToObject(self.c.gameObject, msg, arg);
            if (!ReferenceEquals(self.body, null) && !ReferenceEquals(self.body.gameObject, self.c.gameObject))
                EngineLoop.SendToObject(self.body.gameObject, msg, arg);
        }
    }
}
