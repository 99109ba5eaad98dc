// Stand-in for UnityEngine.Keyframe (the Unity engine is not on these machines).
using System;

namespace UnityEngine
{
    // One key of an AnimationCurve: a value at a time, with the slopes of the curve arriving at and leaving it.
    [Serializable]
    public struct Keyframe
    {
        private float m_Time;
        private float m_Value;
        private float m_InTangent;
        private float m_OutTangent;

        public Keyframe(float time, float value)
        {
            m_Time = time;
            m_Value = value;
            m_InTangent = 0F;
            m_OutTangent = 0F;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            m_Time = time;
            m_Value = value;
            m_InTangent = inTangent;
            m_OutTangent = outTangent;
        }

        public float time
        {
            get { return m_Time; }
            set { m_Time = value; }
        }

        public float value
        {
            get { return m_Value; }
        }

        public float inTangent
        {
            get { return m_InTangent; }
        }

        public float outTangent
        {
            get { return m_OutTangent; }
        }
    }
}
