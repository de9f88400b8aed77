// Stand-in for the Unity engine's 2D physics (UnityEngine), kept plain: bodies move by their
// velocity each fixed step, with no gravity, collision response or contact detection (the host
// sends contacts and triggers with SendMessage); Raycast really intersects edge colliders.
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        private Vector2 pendingForce;

        public Vector2 velocity;
        public float angularVelocity;
        public float angularDrag = 0.05f;
        public float mass = 1f;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        /// <summary>Taken as velocity += force / mass × the fixed step at the next step.</summary>
        public void AddForce(Vector2 force) => pendingForce += force;

        public void WakeUp()
        {
        }

        internal void Step(float dt)
        {
            velocity += pendingForce / mass * dt;
            pendingForce = Vector2.zero;
            position += velocity * dt;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class Joint2D : Behaviour
    {
    }

    public class SpringJoint2D : Joint2D
    {
        public float distance = 1f;
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
        public Vector2 normal;
    }

    /// <summary>Built by the host for OnCollisionEnter2D.</summary>
    public class Collision2D
    {
        public GameObject gameObject { get; set; }
        public Collider2D collider { get; set; }
        public ContactPoint2D[] contacts { get; set; } = new ContactPoint2D[0];
        public Transform transform => gameObject.transform;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public Vector2 normal;
        public float distance;
    }

    public static class Physics2D
    {
        /// <summary>
        /// The nearest crossing of the ray with the enabled edge colliders of active objects on
        /// the masked layers, its normal turned to face the ray; a hit with no collider otherwise.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hit = new RaycastHit2D { distance = float.PositiveInfinity };
            direction = direction.normalized;
            var colliders = Host.Objects()
                .Where(go => go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
                .SelectMany(go => go.GetComponents<EdgeCollider2D>()).Where(c => c.enabled);
            foreach (var edge in colliders)
            {
                Vector2 offset = edge.transform.position;
                for (var i = 0; i + 1 < edge.points.Length; i++)
                {
                    var a = edge.points[i] + offset;
                    var side = edge.points[i + 1] + offset - a;
                    var cross = direction.x * side.y - direction.y * side.x;
                    if (Mathf.Abs(cross) < 1e-9f)
                        continue;
                    var toA = a - origin;
                    var t = (toA.x * side.y - toA.y * side.x) / cross;
                    var u = (toA.x * direction.y - toA.y * direction.x) / cross;
                    if (t < 0 || t > distance || u < 0 || u > 1 || t >= hit.distance)
                        continue;
                    var normal = new Vector2(-side.y, side.x).normalized;
                    hit = new RaycastHit2D
                    {
                        collider = edge,
                        point = origin + direction * t,
                        normal = Vector2.Dot(normal, direction) > 0 ? -normal : normal,
                        distance = t
                    };
                }
            }
            return hit;
        }
    }
}
