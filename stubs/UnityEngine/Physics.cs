// Stand-ins for UnityEngine's physics holders: Rigidbody, Collider, BoxCollider, SphereCollider, Collision and
// ContactPoint. There is no solver: bodies keep their sleep state and maxAngularVelocity,
// and a Collision can be built by hand to send OnCollisionEnter.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public float maxAngularVelocity = 7f;

        bool sleeping;

        public void Sleep() => sleeping = true;
        public bool IsSleeping() => sleeping;
    }

    public class Collider : Component
    {
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
    }

    public struct ContactPoint
    {
        public ContactPoint(Vector3 point, Vector3 normal)
        {
            this.point = point; this.normal = normal;
        }

        public Vector3 point { get; }
        public Vector3 normal { get; }
    }

    // What OnCollisionEnter receives: where and how hard the two met.
    public class Collision
    {
        readonly ContactPoint[] m_Contacts;

        public Collision(Collider collider, Vector3 relativeVelocity, params ContactPoint[] contacts)
        {
            this.relativeVelocity = relativeVelocity;
            m_Contacts = contacts ?? new ContactPoint[0];
        }

        public Vector3 relativeVelocity { get; }
        public ContactPoint[] contacts => (ContactPoint[])m_Contacts.Clone();
    }
}
