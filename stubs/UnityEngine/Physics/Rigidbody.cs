// Stand-in for UnityEngine.Rigidbody (the Unity engine is not on these machines). On each physics step a kinematic
// body takes the pose given by MovePosition/MoveRotation; a body that is not kinematic falls under gravity along its
// velocity and stops where it meets a solid (not trigger) collider: no bounce, no spin, no pushing of other bodies.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        private const float Skin = 0.001f;
        private static readonly Vector3 Gravity = new Vector3(0f, -9.81f, 0f);

        [SerializeField]
        private bool m_IsKinematic;

        private Vector3 velocity;
        private bool hasTargetPosition;
        private Vector3 targetPosition;
        private bool hasTargetRotation;
        private Quaternion targetRotation;

        static Rigidbody()
        {
            PhysicsWorld.Hook();
        }

        public bool isKinematic
        {
            get { return m_IsKinematic; }
            set { m_IsKinematic = value; }
        }

        /// <summary>Moves the body to position on the next physics step.</summary>
        public void MovePosition(Vector3 position)
        {
            targetPosition = position;
            hasTargetPosition = true;
        }

        /// <summary>Turns the body to rot on the next physics step.</summary>
        public void MoveRotation(Quaternion rot)
        {
            targetRotation = rot;
            hasTargetRotation = true;
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (m_IsKinematic)
                return;
            if (mode == ForceMode.VelocityChange)
                velocity += force;
        }

        internal bool IsInWorld
        {
            get { return !IsDestroyed && gameObject.IsLive && gameObject.activeInHierarchy; }
        }

        internal void Step(float deltaTime)
        {
            if (hasTargetPosition)
                transform.position = targetPosition;
            if (hasTargetRotation)
                transform.rotation = targetRotation;
            hasTargetPosition = hasTargetRotation = false;
            if (m_IsKinematic)
            {
                velocity = Vector3.zero;
                return;
            }

            velocity += Gravity * deltaTime;
            if (Sweep(velocity * deltaTime))
                velocity = Vector3.zero;
        }

        /// <summary>
        /// Moves the body by move, or up to the first solid collider on its way; whether it met one. The body keeps a
        /// skin's width from the collider, however it is pushed again.
        /// </summary>
        internal bool Sweep(Vector3 move)
        {
            float length = move.magnitude;
            if (length <= 0f)
                return false;
            Vector3 start = transform.position;
            Ray path = new Ray(start, move);
            RaycastHit hit;
            if (PhysicsWorld.RaycastSolid(path, length + Skin, this, out hit))
            {
                transform.position = start + path.direction * Mathf.Max(0f, hit.distance - Skin);
                return true;
            }
            transform.position = start + move;
            return false;
        }
    }
}
