// Stand-in for the Unity engine's 2D physics (UnityEngine): bodies integrated once a frame with no
// gravity, joints or collision response, and circle colliders whose overlaps send the trigger and
// collision messages, answer IsTouching and stop rays.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public float mass = 1, angularVelocity;
        public Vector2 velocity;
        Vector2 force;
        float torque;

        public Vector2 position => transform.position;
        /// <summary>
        /// Taken from the transform's Euler z, so it stays within 0 to 360 here, while Unity's
        /// Rigidbody2D.rotation keeps counting past a full turn.
        /// </summary>
        public float rotation => transform.rotation.eulerAngles.z;
        public void AddForce(Vector2 f) => force += f;

        public void AddForceAtPosition(Vector2 f, Vector2 at)
        {
            force += f;
            var r = at - position;
            torque += r.x * f.y - r.y * f.x;
        }

        public Vector2 GetPointVelocity(Vector2 at)
        {
            var r = at - position;
            float w = angularVelocity * Mathf.Deg2Rad;
            return velocity + new Vector2(-w * r.y, w * r.x);
        }

        public bool IsTouching(Collider2D other) =>
            other.enabled && gameObject.components.OfType<CircleCollider2D>().Any(c => c.enabled && Physics2D.Overlap(c, other));

        internal void Step(float dt)
        {
            float radius = GetComponent<CircleCollider2D>()?.radius ?? 1;
            velocity += force * (dt / mass);
            angularVelocity += torque / (mass * radius * radius / 2) * Mathf.Rad2Deg * dt;
            (force, torque) = (Vector2.zero, 0);
            transform.position = transform.position + (Vector3)(velocity * dt);
            transform.rotation = Quaternion.Euler(0, 0, angularVelocity * dt) * transform.rotation;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody2D>() is Rigidbody2D body) return body;
                return null;
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct RaycastHit2D
    {
        public float distance;
        public Vector2 normal;
        public Collider2D collider;
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        static List<CircleCollider2D> Colliders() => Engine.Components<CircleCollider2D>().Where(c => c.enabled).ToList();

        internal static bool Overlap(CircleCollider2D a, Collider2D b) => b is CircleCollider2D c &&
            ((Vector2)a.transform.position - (Vector2)c.transform.position).magnitude < a.radius + c.radius;

        // Moves the bodies, then tells both sides of each overlap, as Unity's physics step does.
        internal static void Step()
        {
            foreach (var body in Engine.Components<Rigidbody2D>()) body.Step(Engine.deltaTime);
            var cols = Colliders();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                    if (cols[i].attachedRigidbody != cols[j].attachedRigidbody && Overlap(cols[i], cols[j]))
                        now.Add((cols[i], cols[j]));
            foreach (var (a, b) in now)
            {
                bool enter = !contacts.Contains((a, b)) && !contacts.Contains((b, a));
                if (a.isTrigger || b.isTrigger)
                {
                    if (enter) Send(a, b, "OnTriggerEnter2D");
                    Send(a, b, "OnTriggerStay2D");
                }
                else if (enter)
                {
                    a.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = b });
                    b.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = a });
                }
            }
            // An overlap that ends sends nothing here, where Unity sends OnTriggerExit2D or
            // OnCollisionExit2D, and solid colliders never get OnCollisionStay2D.
            contacts = now;
        }

        static void Send(Collider2D a, Collider2D b, string message)
        {
            a.gameObject.SendMessage(message, b);
            b.gameObject.SendMessage(message, a);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            var hit = new RaycastHit2D();
            var d = direction.normalized;
            foreach (var c in Colliders())
            {
                var m = origin - (Vector2)c.transform.position;
                float b = m.x * d.x + m.y * d.y, q = b * b - m.x * m.x - m.y * m.y + c.radius * c.radius;
                if (q < 0) continue;
                // A ray starting inside a circle gets a negative t and misses it here, while Unity
                // by default reports that collider at distance 0.
                float t = -b - Mathf.Sqrt(q);
                if (t > 0 && t <= distance && (hit.collider == null || t < hit.distance))
                    hit = new RaycastHit2D { distance = t, collider = c, normal = (origin + d * t - (Vector2)c.transform.position).normalized };
            }
            return hit;
        }
    }
}
