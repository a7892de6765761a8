// Stand-in for Unity's 2D physics: a Rigidbody2D that the physics step integrates (gravity,
// forces, drag), colliders with bounds, and the Collision2D handed to contact messages. There is
// no collision detection: the host raises contacts through Engine.BeginContact/EndContact, and a
// contact bounces a body back by the colliders' bounciness and keeps it from moving into the other.
using System;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
    }

    public class PhysicsMaterial2D : Object
    {
        public float bounciness;

        public PhysicsMaterial2D() { }
        public PhysicsMaterial2D(string name) { this.name = name; }
    }

    public class Rigidbody2D : Component
    {
        Vector2 force;

        [field: SerializeField] public float mass { get; set; } = 1f;
        [field: SerializeField] public float drag { get; set; }
        [field: SerializeField] public float gravityScale { get; set; } = 1f;
        [field: SerializeField] public bool isKinematic { get; set; }
        public Vector2 velocity { get; set; }

        internal override void OnAttach() { Engine.bodies.Add(this); }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        /// <summary>A kinematic body takes no force; an impulse changes the velocity at once.</summary>
        public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force)
        {
            if (isKinematic) return;
            if (mode == ForceMode2D.Impulse) velocity += f / mass;
            else force += f;
        }

        internal void Step(float dt)
        {
            if (!isKinematic)
            {
                velocity += (Physics2D.gravity * gravityScale + force / mass) * dt;
                velocity *= 1f / (1f + dt * drag);
            }
            force = Vector2.zero;
            position += velocity * dt;
        }
    }

    public class Collider2D : Behaviour
    {
        [field: SerializeField] public bool isTrigger { get; set; }
        [field: SerializeField] public PhysicsMaterial2D sharedMaterial { get; set; }
        [field: SerializeField] public Vector2 offset { get; set; }

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D rb = t.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        protected Vector3 Center { get { return transform.position + Vector3.Scale(offset, transform.lossyScale); } }

        public virtual Bounds bounds { get { return new Bounds(Center, Vector3.zero); } }
    }

    public class BoxCollider2D : Collider2D
    {
        [field: SerializeField] public Vector2 size { get; set; } = new Vector2(1, 1);

        public override Bounds bounds
        {
            get
            {
                Vector3 s = Vector3.Scale(size, transform.lossyScale);
                return new Bounds(Center, new Vector3(Math.Abs(s.x), Math.Abs(s.y), 0));
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        [field: SerializeField] public float radius { get; set; } = 0.5f;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float d = 2 * radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
                return new Bounds(Center, new Vector3(d, d, 0));
            }
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
    }

    /// <summary>What one side of a contact is told about the other side.</summary>
    public class Collision2D
    {
        readonly ContactPoint2D[] points;

        internal Collision2D(Collider2D self, Collider2D other)
        {
            collider = other;
            // Only one point is made, from the two colliders' axis-aligned bounds, so circles and
            // rotated boxes count as boxes; Unity takes the points from the solver's contact
            // manifold, up to two for a 2D contact.
            points = new[] { Contact(self, other) };
        }

        /// <summary>The closest point of the other collider's bounds, and the normal from it toward self.</summary>
        internal static ContactPoint2D Contact(Collider2D self, Collider2D other)
        {
            Bounds ob = other.bounds;
            Vector2 p = self.bounds.center;
            Vector2 closest = new Vector2(Mathf.Clamp(p.x, ob.min.x, ob.max.x), Mathf.Clamp(p.y, ob.min.y, ob.max.y));
            Vector2 n = p - closest;
            n = n.sqrMagnitude < 1e-8f ? new Vector2(0, p.y >= ob.center.y ? 1 : -1) : n.normalized;
            return new ContactPoint2D { point = closest, normal = n };
        }

        public Collider2D collider { get; }
        public Rigidbody2D rigidbody { get { return collider.attachedRigidbody; } }
        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
        public Transform transform { get { return gameObject.transform; } }

        public int GetContacts(ContactPoint2D[] buffer)
        {
            int n = Math.Min(buffer.Length, points.Length);
            Array.Copy(points, buffer, n);
            return n;
        }
    }
}
