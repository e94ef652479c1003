// A stand-in for the Unity engine's maths and physics: vectors, rotations, rigidbody velocity, box
// contacts sent as trigger and collision messages, and the ray and sphere casts the scripts use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        internal float this[int axis] => axis == 0 ? x : axis == 1 ? y : z;

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

        public Vector3 normalized => magnitude > 0 ? this * (1 / magnitude) : new Vector3();

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        internal static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public static Quaternion identity => new Quaternion { w = 1 };

        /// <summary>Turns about y to face the direction, then tilts about x; no roll.</summary>
        public static Quaternion LookRotation(Vector3 forward)
        {
            Vector3 f = forward.normalized;
            double yaw = Math.Atan2(f.x, f.z) / 2;
            double pitch = -Math.Asin(f.y) / 2;
            return new Quaternion
            {
                x = (float)(Math.Cos(yaw) * Math.Sin(pitch)),
                y = (float)(Math.Sin(yaw) * Math.Cos(pitch)),
                z = (float)(-Math.Sin(yaw) * Math.Sin(pitch)),
                w = (float)(Math.Cos(yaw) * Math.Cos(pitch)),
            };
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 u = new Vector3(q.x, q.y, q.z);
            Vector3 t = Vector3.Cross(u, v) * 2;
            return v + t * q.w + Vector3.Cross(u, t);
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public class CharacterController : Component
    {
    }

    /// <summary>A box of the given size around its object's position.</summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        /// <summary>
        /// Every collider, capsule included, is an axis-aligned box that ignores rotation, unlike
        /// Unity's real shapes.
        /// </summary>
        public Vector3 size = new Vector3(1, 1, 1);

        internal float Low(int axis) => transform.position[axis] - size[axis] / 2;

        internal float High(int axis) => transform.position[axis] + size[axis] / 2;
    }

    public class BoxCollider : Collider
    {
    }

    public class CapsuleCollider : Collider
    {
    }

    public static class Physics
    {
        private static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        /// <summary>Moves rigidbodies by their velocity, then sends the contact messages of overlapping colliders.</summary>
        internal static void Step()
        {
            // Velocity alone moves a body: there is no gravity, and colliders never push bodies
            // apart, unlike Unity.
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                body.transform.position += body.velocity * Time.deltaTime;
            }
            List<Collider> colliders = Colliders();
            var touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i];
                    Collider b = colliders[j];
                    // Boxes that only share a face count as apart.
                    if (a.gameObject == b.gameObject || Enumerable.Range(0, 3).Any(k => a.High(k) <= b.Low(k) || b.High(k) <= a.Low(k)))
                    {
                        continue;
                    }
                    touching.Add((a, b));
                    bool first = !contacts.Contains((a, b));
                    // Trigger messages go to any overlapping pair, even with no Rigidbody on
                    // either, which Unity requires. OnTriggerExit and OnCollisionExit are never
                    // sent.
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (first)
                        {
                            Send(a, "OnTriggerEnter", b);
                            Send(b, "OnTriggerEnter", a);
                        }
                        Send(a, "OnTriggerStay", b);
                        Send(b, "OnTriggerStay", a);
                    }
                    else if (first)
                    {
                        // The Collision carries only the other object, and the bodies go on
                        // overlapping, unlike Unity, which separates them.
                        Send(a, "OnCollisionEnter", new Collision { gameObject = b.gameObject });
                        Send(b, "OnCollisionEnter", new Collision { gameObject = a.gameObject });
                    }
                }
            }
            contacts = touching;
        }

        private static void Send(Collider self, string message, object argument)
        {
            foreach (MonoBehaviour behaviour in self.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Send(behaviour, message, argument);
            }
        }

        private static List<Collider> Colliders()
        {
            return Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToList();
        }

        /// <summary>The nearest collider that the ray meets within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float nearest = float.MaxValue;
            foreach (Collider collider in Colliders())
            {
                float enter = 0;
                float exit = maxDistance;
                for (int k = 0; k < 3; k++)
                {
                    float o = ray.origin[k];
                    float d = ray.direction[k];
                    if (d == 0)
                    {
                        if (o < collider.Low(k) || o > collider.High(k))
                        {
                            exit = -1;
                        }
                        continue;
                    }
                    float t1 = (collider.Low(k) - o) / d;
                    float t2 = (collider.High(k) - o) / d;
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                // A ray that starts inside a box meets it at distance 0. A ray that misses on any
                // axis has exit set to -1, which rules the box out.
                if (enter <= exit && enter < nearest)
                {
                    nearest = enter;
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * enter, collider = collider };
                }
            }
            return hitInfo.collider != null;
        }

        /// <summary>Every collider whose centre lies within radius of the swept segment.</summary>
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance)
        {
            Vector3 step = direction.normalized;
            var hits = new List<RaycastHit>();
            foreach (Collider collider in Colliders())
            {
                Vector3 centre = collider.transform.position;
                Vector3 along = centre - origin;
                // Only each collider's centre is tested against the swept sphere, so a large
                // collider whose edge the sphere would touch is missed, unlike Unity. The hit's
                // point is that centre, not a contact point.
                float t = Math.Clamp(along.x * step.x + along.y * step.y + along.z * step.z, 0, maxDistance);
                if ((origin + step * t - centre).magnitude <= radius)
                {
                    hits.Add(new RaycastHit { point = centre, collider = collider });
                }
            }
            return hits.ToArray();
        }
    }
}
