// Stand-in for UnityEngine.Collider (the Unity engine is not on these machines): the base of the collider shapes,
// with enabled and isTrigger, ClosestPoint, and the shape queries that Physics asks of each collider (a ray, a point,
// an overlap with another collider). A collider is in the physics world while it is enabled on an active object of
// a loaded scene; its Rigidbody is the one on its object or on the nearest parent that has one, as in Unity.
namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField]
        private bool m_Enabled = true;

        [SerializeField]
        private bool m_IsTrigger;

        static Collider()
        {
            PhysicsWorld.Hook();
        }

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        /// <summary>The point of the collider nearest to position; position itself when it is inside.</summary>
        public Vector3 ClosestPoint(Vector3 position)
        {
            return ClosestPointOnShape(position);
        }

        internal bool IsInWorld
        {
            get { return m_Enabled && !IsDestroyed && gameObject.IsLive && gameObject.activeInHierarchy; }
        }

        internal Rigidbody AttachedRigidbody
        {
            get
            {
                for (Transform current = transform; current != null; current = current.parent)
                {
                    Rigidbody body = current.gameObject.GetComponent<Rigidbody>();
                    if (body != null)
                        return body;
                }
                return null;
            }
        }

        /// <summary>The world axis-aligned box around the shape, for the broad phase.</summary>
        internal virtual Bounds WorldBounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        /// <summary>Where the ray enters the shape within maxDistance; a ray that starts inside the shape does not
        /// hit it, as in Unity.</summary>
        internal virtual bool Raycast(Ray ray, float maxDistance, out float distance)
        {
            distance = 0f;
            return false;
        }

        internal virtual Vector3 ClosestPointOnShape(Vector3 position)
        {
            return position;
        }

        internal virtual bool Overlaps(Collider other)
        {
            return false;
        }

        internal virtual bool OverlapsSphere(Vector3 center, float radius)
        {
            return false;
        }

        internal virtual bool OverlapsBox(OrientedBox box)
        {
            return false;
        }
    }
}
