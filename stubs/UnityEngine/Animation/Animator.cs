// Stand-in for UnityEngine.Animator (the Unity engine is not on these machines): keeps its parameters (floats,
// integers, bools and triggers, by the name hashes of StringToHash, Unity's CRC-32 of the name), its controller's
// layers with their weights, and the states the layers are in (see RuntimeAnimatorController: there is no state
// machine here, so a layer stays in the state it starts in and a trigger stays set, as an unused one does in Unity,
// until Rebind). Each frame after the scripts' Update (EngineLoop.EngineUpdate) an enabled animator
// with a controller moves its object at its speed by the controller's root motion (the velocities that its float
// parameters give; an object whose Rigidbody is not kinematic moves through the physics, as Unity moves such a body
// by root motion, up to the first solid collider on its way) and then sends OnAnimatorIK(0) to the enabled behaviours
// of its object, as Unity does for a layer in its IK pass. The IK goals it is given are held: there is no skeleton.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private static readonly uint[] Crc32Table = MakeCrc32Table();

        [SerializeField]
        private RuntimeAnimatorController m_Controller;

        [SerializeField]
        private float m_Speed = 1f;

        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        private readonly Dictionary<int, float> dampVelocities = new Dictionary<int, float>();
        private readonly Dictionary<int, int> integers = new Dictionary<int, int>();
        private readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        private readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        private readonly Vector3[] goalPositions = new Vector3[4];
        private readonly Quaternion[] goalRotations = new Quaternion[4];
        private readonly float[] goalPositionWeights = new float[4];
        private readonly float[] goalRotationWeights = new float[4];
        private readonly Vector3[] hintPositions = new Vector3[4];
        private readonly float[] hintPositionWeights = new float[4];
        private Vector3 lookAtPosition;
        private float lookAtWeight;
        private float lookAtBodyWeight;

        static Animator()
        {
            EngineLoop.EngineUpdate += UpdateAll;
        }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set
            {
                m_Controller = value;
                layerWeights.Clear();
            }
        }

        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
                crc = Crc32Table[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return unchecked((int)(crc ^ 0xFFFFFFFFu));
        }

        public void SetFloat(int id, float value)
        {
            floats[id] = value;
            dampVelocities.Remove(id);
        }

        /// <summary>Moves the parameter towards value, smoothed over dampTime (a critically damped spring).</summary>
        public void SetFloat(int id, float value, float dampTime, float deltaTime)
        {
            if (deltaTime <= 0f)
                return;
            float velocity;
            dampVelocities.TryGetValue(id, out velocity);
            floats[id] = Mathf.SmoothDamp(GetFloat(id), value, ref velocity, dampTime, Mathf.Infinity, deltaTime);
            dampVelocities[id] = velocity;
        }

        public float GetFloat(string name)
        {
            return GetFloat(StringToHash(name));
        }

        public float GetFloat(int id)
        {
            float value;
            // An unknown parameter reads as 0 here with no warning; Unity also gives 0 but logs
            // that the parameter does not exist.
            return floats.TryGetValue(id, out value) ? value : 0f;
        }

        public void SetInteger(int id, int value)
        {
            integers[id] = value;
        }

        public int GetInteger(string name)
        {
            return GetInteger(StringToHash(name));
        }

        public int GetInteger(int id)
        {
            int value;
            return integers.TryGetValue(id, out value) ? value : 0;
        }

        public void SetBool(string name, bool value)
        {
            SetBool(StringToHash(name), value);
        }

        public void SetBool(int id, bool value)
        {
            // Any id is stored, declared or not; Unity only sets a parameter its controller
            // declares and warns otherwise.
            bools[id] = value;
        }

        /// <summary>A bool parameter, or whether a trigger is set.</summary>
        public bool GetBool(string name)
        {
            return GetBool(StringToHash(name));
        }

        public bool GetBool(int id)
        {
            bool value;
            // An unknown bool or trigger is false here with no warning, where Unity logs that the
            // parameter does not exist.
            return bools.TryGetValue(id, out value) && value;
        }

        public void SetTrigger(string name)
        {
            SetTrigger(StringToHash(name));
        }

        public void SetTrigger(int id)
        {
            bools[id] = true;
        }

        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition)
        {
            goalPositions[(int)goal] = goalPosition;
        }

        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation)
        {
            goalRotations[(int)goal] = goalRotation;
        }

        public void SetIKPositionWeight(AvatarIKGoal goal, float value)
        {
            goalPositionWeights[(int)goal] = Mathf.Clamp01(value);
        }

        public void SetIKRotationWeight(AvatarIKGoal goal, float value)
        {
            goalRotationWeights[(int)goal] = Mathf.Clamp01(value);
        }

        public void SetIKHintPosition(AvatarIKHint hint, Vector3 hintPosition)
        {
            hintPositions[(int)hint] = hintPosition;
        }

        public void SetIKHintPositionWeight(AvatarIKHint hint, float value)
        {
            hintPositionWeights[(int)hint] = Mathf.Clamp01(value);
        }

        public void SetLookAtPosition(Vector3 lookAtPosition)
        {
            this.lookAtPosition = lookAtPosition;
        }

        public void SetLookAtWeight(float weight, float bodyWeight)
        {
            lookAtWeight = Mathf.Clamp01(weight);
            lookAtBodyWeight = Mathf.Clamp01(bodyWeight);
        }

        /// <summary>The index of the controller's layer of that name, or -1.</summary>
        public int GetLayerIndex(string layerName)
        {
            return m_Controller == null ? -1 : System.Array.IndexOf(m_Controller.Layers, layerName);
        }

        public void SetLayerWeight(int layerIndex, float weight)
        {
            if (IsValidLayer(layerIndex))
                layerWeights[layerIndex] = weight;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (!IsValidLayer(layerIndex))
                return default(AnimatorStateInfo);
            AnimationClip clip = m_Controller.LayerClip(layerIndex);
            return new AnimatorStateInfo(clip != null ? clip.length : 1f);
        }

        /// <summary>Unity steps the state machine here, so that a trigger just set starts its transition; there is
        /// no state machine, so nothing changes.</summary>
        public void Update(float deltaTime)
        {
        }

        /// <summary>Never: with no state machine a layer stays in its state.</summary>
        public bool IsInTransition(int layerIndex)
        {
            return false;
        }

        /// <summary>The state a transition goes to; as in Unity, empty when the layer is in none.</summary>
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            return default(AnimatorStateInfo);
        }

        /// <summary>The clip that the layer's state plays (none for an empty state).</summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            if (!IsValidLayer(layerIndex))
                return new AnimatorClipInfo[0];
            AnimationClip clip = m_Controller.LayerClip(layerIndex);
            return clip != null ? new[] { new AnimatorClipInfo(clip) } : new AnimatorClipInfo[0];
        }

        /// <summary>Starts over: the parameters, layer weights and states go back to where the controller starts them.</summary>
        public void Rebind()
        {
            floats.Clear();
            dampVelocities.Clear();
            integers.Clear();
            bools.Clear();
            layerWeights.Clear();
        }

        private bool IsValidLayer(int layerIndex)
        {
            if (m_Controller == null)
            {
                Debug.LogWarning("Animator is not playing an AnimatorController");
                return false;
            }
            if (layerIndex < 0 || layerIndex >= m_Controller.Layers.Length)
            {
                Debug.LogError("Invalid Layer Index '" + layerIndex + "'");
                return false;
            }
            return true;
        }

        private static void UpdateAll()
        {
            foreach (Animator animator in FindObjectsOfType<Animator>())
            {
                // Unlike Unity there is no applyRootMotion switch or OnAnimatorMove here: every
                // enabled animator with a layer is moved.
                if (!animator.isActiveAndEnabled || animator.m_Controller == null || animator.m_Controller.Layers.Length == 0)
                    continue;
                Vector3 velocity = Vector3.zero;
                foreach (KeyValuePair<string, Vector3> motion in animator.m_Controller.RootMotions)
                    velocity += motion.Value * animator.GetFloat(motion.Key);
                Vector3 move = animator.transform.rotation * velocity * (Time.deltaTime * animator.m_Speed);
                Rigidbody body = animator.GetComponent<Rigidbody>();
                if (body != null && !body.isKinematic)
                    body.Sweep(move);
                else if (velocity != Vector3.zero)
                    animator.transform.position += move;
                foreach (Behaviour behaviour in animator.GetComponents<Behaviour>())
                    if (behaviour != animator && behaviour.isActiveAndEnabled)
                        behaviour.Message("OnAnimatorIK", 0);
            }
        }

        private static uint[] MakeCrc32Table()
        {
            uint[] table = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint entry = i;
                for (int bit = 0; bit < 8; bit++)
                    entry = (entry & 1) != 0 ? 0xEDB88320u ^ (entry >> 1) : entry >> 1;
                table[i] = entry;
            }
            return table;
        }
    }
}
