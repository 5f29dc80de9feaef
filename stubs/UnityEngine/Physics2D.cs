// Stand-in for the Unity engine's 2D physics types: Rigidbody2D, Collider2D, BoxCollider2D,
// Collision2D and ContactPoint2D. Plain data with no physics engine: the host sends the collision
// and trigger messages, building Collision2D and ContactPoint2D itself.
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public bool isKinematic { get; set; }
        public float mass { get; set; } = 1f;

        /// <summary>Changes the velocity as one physics step of the force would; a kinematic body takes no force.</summary>
        public void AddForce(Vector2 force)
        {
            if (isKinematic) return;
            velocity += force * (Time.fixedDeltaTime / mass);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
    }

    public class BoxCollider2D : Collider2D
    { }

    public struct ContactPoint2D
    {
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }

        public ContactPoint2D(Vector2 point, Vector2 normal)
        {
            this.point = point;
            this.normal = normal;
        }
    }

    public class Collision2D
    {
        /// <summary>The other object in the collision.</summary>
        public GameObject gameObject { get; set; }
        public ContactPoint2D[] contacts { get; set; }

        public Collision2D(GameObject gameObject, params ContactPoint2D[] contacts)
        {
            this.gameObject = gameObject;
            this.contacts = contacts;
        }
    }
}
