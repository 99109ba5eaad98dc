// Stand-in for UnityEngine.Camera (the Unity engine is not on these machines): a perspective pinhole camera at its
// transform's position, looking along its forward, with a vertical field of view and the aspect of the whole
// Screen. Viewport points run from (0, 0) at the bottom left to (1, 1) at the top right, screen points in pixels;
// their z is the depth in world units along the camera's forward, as in Unity. The camera draws nothing.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField]
        private float m_FieldOfView = 60f;

        [SerializeField]
        private float m_NearClipPlane = 0.3f;

        /// <summary>The first enabled camera tagged "MainCamera", or null.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                    if (camera.isActiveAndEnabled && camera.CompareTag("MainCamera"))
                        return camera;
                return null;
            }
        }

        /// <summary>The vertical field of view in degrees, kept within Unity's bounds (0.00001 to 179).</summary>
        public float fieldOfView
        {
            get { return m_FieldOfView; }
            set { m_FieldOfView = Mathf.Clamp(value, 0.00001f, 179f); }
        }

        public float nearClipPlane
        {
            get { return m_NearClipPlane; }
        }

        public float aspect
        {
            get { return (float)pixelWidth / pixelHeight; }
        }

        public int pixelWidth
        {
            get { return Screen.width; }
        }

        public int pixelHeight
        {
            get { return Screen.height; }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = HalfHeightAtUnitDepth;
            float halfWidth = halfHeight * aspect;
            return new Vector3(
                0.5f + 0.5f * local.x / (local.z * halfWidth),
                0.5f + 0.5f * local.y / (local.z * halfHeight),
                local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfHeight = HalfHeightAtUnitDepth;
            float halfWidth = halfHeight * aspect;
            Vector3 local = new Vector3(
                (position.x * 2f - 1f) * halfWidth * position.z,
                (position.y * 2f - 1f) * halfHeight * position.z,
                position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z);
        }

        /// <summary>The ray from the point on the near clip plane through the viewport point (its z is ignored).</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 onNearPlane = ViewportToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
            return new Ray(onNearPlane, onNearPlane - transform.position);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(ScreenToViewport(position));
        }

        private float HalfHeightAtUnitDepth
        {
            get { return Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad); }
        }

        private Vector3 ScreenToViewport(Vector3 position)
        {
            return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
        }
    }
}
