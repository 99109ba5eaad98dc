// Stand-in for UnityEngine.BoxCollider (the Unity engine is not on these machines): a box of the given center and
// size in the object's local space, turned with the object and sized by its scale (the world box is the transform's
// position, rotation and lossy scale applied to it, as Unity's physics engine builds it).
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        [SerializeField]
        private Vector3 m_Center = Vector3.zero;

        [SerializeField]
        private Vector3 m_Size = Vector3.one;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        internal OrientedBox WorldBox
        {
            get
            {
                Vector3 scaled = Vector3.Scale(m_Size, transform.lossyScale);
                Vector3 half = new Vector3(Mathf.Abs(scaled.x), Mathf.Abs(scaled.y), Mathf.Abs(scaled.z)) * 0.5f;
                return new OrientedBox(transform.TransformPoint(m_Center), transform.rotation, half);
            }
        }

        internal override Bounds WorldBounds
        {
            get { return WorldBox.Bounds; }
        }

        internal override bool Raycast(Ray ray, float maxDistance, out float distance)
        {
            return Shapes.RayBox(ray, WorldBox, maxDistance, out distance);
        }

        internal override Vector3 ClosestPointOnShape(Vector3 position)
        {
            return Shapes.ClosestPointOnBox(WorldBox, position);
        }

        internal override bool OverlapsSphere(Vector3 sphereCenter, float radius)
        {
            return Shapes.BoxSphere(WorldBox, sphereCenter, radius);
        }

        internal override bool Overlaps(Collider other)
        {
            BoxCollider box = other as BoxCollider;
            if (box != null)
                return Shapes.BoxBox(WorldBox, box.WorldBox);
            return other.OverlapsBox(WorldBox);
        }

        internal override bool OverlapsBox(OrientedBox box)
        {
            return Shapes.BoxBox(WorldBox, box);
        }
    }
}
