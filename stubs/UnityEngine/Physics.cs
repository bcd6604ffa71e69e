// A stand-in for the Unity engine: plain physics. Bodies move by their velocity and gravity, spheres
// and axis-aligned boxes overlap, a body is pushed out of a solid collider that has no body, and
// new overlaps send trigger or collision messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        const float Skin = 0.01f;
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        /// <summary>
        /// Boxes are taken as axis-aligned around transform.position with half their size as
        /// extents, and spheres by radius alone, so rotation, scale and any collider centre are
        /// ignored, unlike Unity, which applies all three.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
        {
            direction = direction.normalized;
            foreach (Collider c in Host.InScene<Collider>())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || Contains(c, origin)) continue;
                float hit = Hit(c, origin, direction);
                if (hit >= 0 && hit <= distance) return true;
            }
            return false;
        }

        internal static void Reset()
        {
            gravity = new Vector3(0, -9.81f, 0);
            touching.Clear();
        }

        internal static void Step(float dt)
        {
            List<Collider> colliders = Host.InScene<Collider>();
            foreach (Rigidbody body in Host.InScene<Rigidbody>())
            {
                if (body.asleep) continue;
                if (body.useGravity) body.velocity += gravity * dt;
                body.transform.position += body.velocity * dt;
            }

            // Only a body overlapping a collider that has no body is pushed out, along one axis
            // with that velocity component zeroed and both shapes treated as boxes; two bodies
            // pass through each other, unlike Unity, which also separates pairs of bodies and
            // resolves spheres by their true shape.
            foreach (Collider a in colliders)
                foreach (Collider b in colliders)
                    if (!a.isTrigger && !b.isTrigger && a.attachedRigidbody != null && b.attachedRigidbody == null && Overlap(a, b, 0))
                        PushOut(a, b);

            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody bodyA = a.attachedRigidbody, bodyB = b.attachedRigidbody;
                    if ((bodyA == null && bodyB == null) || (object)bodyA == bodyB || !Overlap(a, b, Skin)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    // Only Enter messages are sent, once per pair until it stops touching, and a
                    // Collision carries only the other gameObject; Unity also sends Stay and Exit
                    // messages and fills in contacts and relative velocity.
                    if (a.isTrigger || b.isTrigger)
                    {
                        Host.Send(a.gameObject, "OnTriggerEnter", b, false);
                        Host.Send(b.gameObject, "OnTriggerEnter", a, false);
                    }
                    else
                    {
                        Host.Send(a.gameObject, "OnCollisionEnter", new Collision { gameObject = b.gameObject }, false);
                        Host.Send(b.gameObject, "OnCollisionEnter", new Collision { gameObject = a.gameObject }, false);
                    }
                }
            touching.Clear();
            touching.UnionWith(now);
        }

        static Vector3 Extents(Collider c) => c is SphereCollider s
            ? new Vector3(s.radius, s.radius, s.radius)
            : ((BoxCollider)c).size / 2;

        static float Axis(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

        static bool Contains(Collider c, Vector3 point)
        {
            Vector3 d = point - c.transform.position;
            if (c is SphereCollider s) return Vector3.Magnitude(d) <= s.radius;
            Vector3 e = Extents(c);
            return Math.Abs(d.x) <= e.x && Math.Abs(d.y) <= e.y && Math.Abs(d.z) <= e.z;
        }

        // Distance along the ray to the collider's surface, or -1 when it is missed.
        static float Hit(Collider c, Vector3 origin, Vector3 dir)
        {
            Vector3 centre = c.transform.position;
            if (c is SphereCollider s)
            {
                Vector3 o = origin - centre;
                float b = o.x * dir.x + o.y * dir.y + o.z * dir.z;
                float disc = b * b - (Vector3.SqrMagnitude(o) - s.radius * s.radius);
                if (disc < 0) return -1;
                float t = -b - (float)Math.Sqrt(disc);
                return t >= 0 ? t : -1;
            }
            Vector3 e = Extents(c);
            float near = 0, far = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float o = Axis(origin, i) - Axis(centre, i), d = Axis(dir, i), ext = Axis(e, i);
                if (Math.Abs(d) < 1e-7f)
                {
                    if (Math.Abs(o) > ext) return -1;
                    continue;
                }
                float t1 = (-ext - o) / d, t2 = (ext - o) / d;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far ? near : -1;
        }

        static bool Overlap(Collider a, Collider b, float skin)
        {
            if (a is BoxCollider && b is SphereCollider) (a, b) = (b, a);
            Vector3 d = b.transform.position - a.transform.position;
            Vector3 ea = Extents(a), eb = Extents(b);
            if (a is SphereCollider sa && b is SphereCollider sb)
                return Vector3.Magnitude(d) < sa.radius + sb.radius + skin;
            if (a is SphereCollider sphere)
            {
                // the nearest point of the box to the sphere's centre
                Vector3 nearest = new Vector3(Math.Clamp(-d.x, -eb.x, eb.x), Math.Clamp(-d.y, -eb.y, eb.y), Math.Clamp(-d.z, -eb.z, eb.z));
                return Vector3.Magnitude(nearest + d) < sphere.radius + skin;
            }
            return Math.Abs(d.x) < ea.x + eb.x + skin && Math.Abs(d.y) < ea.y + eb.y + skin && Math.Abs(d.z) < ea.z + eb.z + skin;
        }

        // Moves the body out along the axis of least overlap and stops it on that axis.
        static void PushOut(Collider moving, Collider solid)
        {
            Vector3 d = moving.transform.position - solid.transform.position;
            Vector3 depth = Extents(moving) + Extents(solid);
            int axis = 0;
            float best = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float overlap = Axis(depth, i) - Math.Abs(Axis(d, i));
                if (overlap < best) { best = overlap; axis = i; }
            }
            float sign = Axis(d, axis) >= 0 ? 1 : -1;
            Vector3 push = axis == 0 ? Vector3.right : axis == 1 ? Vector3.up : Vector3.forward;
            Rigidbody body = moving.attachedRigidbody;
            body.transform.position += push * (best * sign);
            Vector3 v = body.velocity;
            body.velocity = new Vector3(axis == 0 ? 0 : v.x, axis == 1 ? 0 : v.y, axis == 2 ? 0 : v.z);
        }
    }
}
