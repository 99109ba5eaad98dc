// Stand-in for UnityEngine.SphereCollider (the Unity engine is not on these machines): a sphere of the given center
// and radius in the object's local space; in the world its radius is scaled by the largest axis of the lossy scale,
// as Unity does.
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        [SerializeField]
        private Vector3 m_Center = Vector3.zero;

        [SerializeField]
        private float m_Radius = 0.5f;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        internal Vector3 WorldCenter
        {
            get { return transform.TransformPoint(m_Center); }
        }

        internal float WorldRadius
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return Mathf.Abs(m_Radius) * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z));
            }
        }

        internal override Bounds WorldBounds
        {
            get { return new Bounds(WorldCenter, Vector3.one * (WorldRadius * 2f)); }
        }

        internal override bool Raycast(Ray ray, float maxDistance, out float distance)
        {
            return Shapes.RaySphere(ray, WorldCenter, WorldRadius, maxDistance, out distance);
        }

        internal override Vector3 ClosestPointOnShape(Vector3 position)
        {
            return Shapes.ClosestPointOnSphere(WorldCenter, WorldRadius, position);
        }

        internal override bool OverlapsSphere(Vector3 sphereCenter, float sphereRadius)
        {
            return Shapes.SphereSphere(WorldCenter, WorldRadius, sphereCenter, sphereRadius);
        }

        internal override bool Overlaps(Collider other)
        {
            return other.OverlapsSphere(WorldCenter, WorldRadius);
        }

        internal override bool OverlapsBox(OrientedBox box)
        {
            return Shapes.BoxSphere(box, WorldCenter, WorldRadius);
        }
    }
}
