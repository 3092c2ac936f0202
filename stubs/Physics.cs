// Stand-in for the Unity engine's physics, plain and just enough for Car, ControlGame and
// EnterTrigger: sphere colliders, rigidbodies driven by their wheels, trigger and collision
// messages, ray and capsule casts, and a perspective camera.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Acceleration
    }

    public class Collider : Component
    {
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    if (t.gameObject.GetComponent<Rigidbody>() is Rigidbody rb)
                        return rb;
                }
                return null;
            }
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class Collision
    {
        public Collider collider;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public class WheelCollider : Component
    {
        public float motorTorque;
        public float brakeTorque;
        public float steerAngle;
        public float radius = 0.4f;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 centerOfMass;
        public float mass = 1;

        // Only ForceMode.Acceleration is called: the velocity changes by one fixed step's worth.
        public void AddForce(Vector3 force, ForceMode mode) => velocity += force * Time.fixedDeltaTime;

        /// <summary>
        /// The wheels' motor torque speeds the body up along its forward, their brake torque slows
        /// it (never past zero), and the largest steer angle turns its heading as a car with a
        /// 2.5 m wheelbase would.
        /// </summary>
        internal void Move(float dt)
        {
            WheelCollider[] wheels = gameObject.GetComponentsInChildren<WheelCollider>();
            if (wheels.Length > 0)
            {
                float motor = wheels.Sum(w => w.motorTorque) / (mass * wheels[0].radius);
                float brake = wheels.Sum(w => w.brakeTorque) / (mass * wheels[0].radius) * dt;
                float steer = wheels.Select(w => w.steerAngle).OrderBy(Math.Abs).Last();
                float turn = Vector3.Dot(velocity, transform.forward) * MathF.Tan(steer * Mathf.Deg2Rad) / 2.5f * dt;
                Quaternion q = Quaternion.Euler(0, turn * Mathf.Rad2Deg, 0);
                transform.rotation = q * transform.rotation;
                velocity = q * velocity + transform.forward * (motor * dt);
                float speed = velocity.magnitude;
                velocity = speed > brake ? velocity * ((speed - brake) / speed) : Vector3.zero;
            }
            transform.position += velocity * dt;
        }
    }

    public static class Physics
    {
        static HashSet<(SphereCollider, SphereCollider)> contacts = new HashSet<(SphereCollider, SphereCollider)>();

        static T[] Active<T>() => Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();

        /// <summary>
        /// Moves the bodies, then tells both sides of each pair of colliders of two roots (one with
        /// a rigidbody) that starts or stops overlapping. A pair that loses an inactive side is
        /// dropped without a message.
        /// </summary>
        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in Active<Rigidbody>())
                rb.Move(dt);

            SphereCollider[] all = Active<SphereCollider>();
            bool[] moves = all.Select(c => c.attachedRigidbody != null).ToArray();
            var now = new HashSet<(SphereCollider, SphereCollider)>();
            for (int i = 0; i < all.Length; i++)
            {
                for (int j = i + 1; j < all.Length; j++)
                {
                    SphereCollider a = all[i], b = all[j];
                    if (a.transform.root != b.transform.root && (moves[i] || moves[j])
                        && Vector3.Distance(a.transform.position, b.transform.position) < a.radius + b.radius)
                        now.Add((a, b));
                }
            }
            foreach ((SphereCollider a, SphereCollider b) in now.Where(p => !contacts.Contains(p)).ToArray())
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Tell(a, "OnTriggerEnter", b);
                    Tell(b, "OnTriggerEnter", a);
                }
                else
                {
                    Tell(a, "OnCollisionEnter", new Collision { collider = b });
                    Tell(b, "OnCollisionEnter", new Collision { collider = a });
                }
            }
            foreach ((SphereCollider a, SphereCollider b) in contacts.Where(p => !now.Contains(p)).ToArray())
            {
                if ((a.isTrigger || b.isTrigger) && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy)
                {
                    Tell(a, "OnTriggerExit", b);
                    Tell(b, "OnTriggerExit", a);
                }
            }
            contacts = now;
        }

        // The collider's object hears it, and so does its rigidbody's object.
        static void Tell(Collider c, string message, object other)
        {
            GameObject body = c.attachedRigidbody?.gameObject;
            foreach (GameObject go in new[] { c.gameObject, body }.Where(g => g != null).Distinct())
            {
                foreach (MonoBehaviour m in go.components.OfType<MonoBehaviour>().ToArray())
                    Engine.Send(m, message, other);
            }
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance) =>
            Cast(origin, direction, 0, maxDistance, out hit);

        // The capsule is swept as its two end spheres; the nearer hit counts.
        public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hit)
        {
            bool first = Cast(point1, direction, radius, float.PositiveInfinity, out RaycastHit hit1);
            bool second = Cast(point2, direction, radius, float.PositiveInfinity, out RaycastHit hit2);
            hit = first && (!second || hit1.distance <= hit2.distance) ? hit1 : hit2;
            return first || second;
        }

        /// <summary>
        /// The nearest non-trigger collider that a sphere of the given radius meets along the ray,
        /// leaving out those the cast starts inside.
        /// </summary>
        static bool Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            Vector3 d = direction.normalized;
            foreach (SphereCollider c in Active<SphereCollider>().Where(c => !c.isTrigger))
            {
                Vector3 oc = origin - c.transform.position;
                float r = c.radius + radius;
                float b = Vector3.Dot(oc, d), inside = Vector3.Dot(oc, oc) - r * r;
                if (inside <= 0 || b * b - inside < 0)
                    continue;
                float t = -b - MathF.Sqrt(b * b - inside);
                if (t >= 0 && t <= maxDistance)
                {
                    maxDistance = t;
                    hit = new RaycastHit { collider = c, distance = t, point = origin + d * t };
                }
            }
            return hit.collider != null;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public int pixelWidth = 1080;
        public int pixelHeight = 1920;

        public static Camera main => Engine.objects.Where(o => o.activeInHierarchy && o.CompareTag("MainCamera"))
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        float Height => MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);
        float Width => Height * pixelWidth / pixelHeight;

        public Ray ScreenPointToRay(Vector3 position)
        {
            var local = new Vector3((position.x / pixelWidth * 2 - 1) * Width, (position.y / pixelHeight * 2 - 1) * Height, 1);
            return new Ray(transform.position, transform.TransformDirection(local));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 l = transform.InverseTransformPoint(position);
            return new Vector3((l.x / l.z / Width + 1) / 2 * pixelWidth, (l.y / l.z / Height + 1) / 2 * pixelHeight, l.z);
        }
    }
}
