// Stand-in for UnityEngine.LayerMask (the Unity engine is not on these machines).
using System;

namespace UnityEngine
{
    // A bit set of the 32 layers.
    [Serializable]
    public struct LayerMask
    {
        [SerializeField]
        private int m_Mask;

        public int value
        {
            get { return m_Mask; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }
    }
}
