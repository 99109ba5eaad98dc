// Stand-in for UnityEngine.AnimationCurve (the Unity engine is not on these machines).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // Keys sorted by time; between two keys the curve is the cubic Hermite spline of their values and tangents,
    // before the first and after the last key it clamps, loops or ping-pongs by the wrap modes.
    [Serializable]
    public class AnimationCurve
    {
        private readonly List<Keyframe> curve = new List<Keyframe>();
        private WrapMode preWrap = WrapMode.ClampForever;
        private WrapMode postWrap = WrapMode.ClampForever;

        public AnimationCurve(params Keyframe[] keys)
        {
            SetKeys(keys);
        }

        public AnimationCurve()
        {
        }

        // A copy: change keys through MoveKey.
        public Keyframe[] keys
        {
            get { return curve.ToArray(); }
        }

        // Like Unity, reads back Loop, PingPong or ClampForever (Clamp clamps too).
        public WrapMode preWrapMode
        {
            get { return preWrap; }
            set { preWrap = ToStoredWrapMode(value); }
        }

        public WrapMode postWrapMode
        {
            get { return postWrap; }
            set { postWrap = ToStoredWrapMode(value); }
        }

        public float Evaluate(float time)
        {
            int count = curve.Count;
            if (count == 0)
                return 0F;
            if (count == 1)
                return curve[0].value;

            time = WrapTime(time);

            // The segment [lhs, rhs] holding time.
            int rhs = UpperBound(time);
            int lhs = rhs - 1;
            if (rhs >= count)
            {
                rhs = count - 1;
                lhs = count - 2;
            }
            else if (lhs < 0)
            {
                lhs = 0;
                rhs = 1;
            }

            Keyframe lhsKey = curve[lhs];
            Keyframe rhsKey = curve[rhs];
            float dx = rhsKey.time - lhsKey.time;
            float t;
            float m1;
            float m2;
            if (dx != 0F)
            {
                t = (time - lhsKey.time) / dx;
                m1 = lhsKey.outTangent * dx;
                m2 = rhsKey.inTangent * dx;
            }
            else
            {
                t = 0F;
                m1 = 0F;
                m2 = 0F;
            }

            // An infinite tangent makes a step: the curve holds the left value until the next key.
            if (float.IsInfinity(m1) || float.IsInfinity(m2))
                return lhsKey.value;

            return HermiteInterpolate(t, lhsKey.value, m1, m2, rhsKey.value);
        }

        // Inserts the key in time order and returns its index; -1 if a key already has that time.
        public int AddKey(Keyframe key)
        {
            int index = LowerBound(key.time);
            if (index < curve.Count && curve[index].time == key.time)
                return -1;
            curve.Insert(index, key);
            return index;
        }

        // Replaces the key at index with key and returns its new index. If another key already has key.time,
        // the moved key keeps the old key's time instead (as when dragging a key in Unity's curve editor).
        public int MoveKey(int index, Keyframe key)
        {
            if (index < 0 || index >= curve.Count)
                throw new ArgumentOutOfRangeException("index", "Index out of bounds.");
            Keyframe old = curve[index];
            curve.RemoveAt(index);
            int newIndex = AddKey(key);
            if (newIndex == -1)
            {
                key.time = old.time;
                newIndex = AddKey(key);
            }
            return newIndex;
        }

        private void SetKeys(Keyframe[] keys)
        {
            curve.Clear();
            if (keys != null)
                curve.AddRange(keys.OrderBy(key => key.time)); // stable, like Unity's sort
        }

        private static WrapMode ToStoredWrapMode(WrapMode mode)
        {
            if (mode == WrapMode.Loop || mode == WrapMode.PingPong)
                return mode;
            return WrapMode.ClampForever;
        }

        private float WrapTime(float time)
        {
            float begTime = curve[0].time;
            float endTime = curve[curve.Count - 1].time;
            float span = endTime - begTime;
            if (time < begTime)
            {
                if (preWrap == WrapMode.Loop && span > 0F)
                    time = Mathf.Repeat(time - begTime, span) + begTime;
                else if (preWrap == WrapMode.PingPong && span > 0F)
                    time = Mathf.PingPong(time - begTime, span) + begTime;
                else
                    time = begTime;
            }
            else if (time > endTime)
            {
                if (postWrap == WrapMode.Loop && span > 0F)
                    time = Mathf.Repeat(time - begTime, span) + begTime;
                else if (postWrap == WrapMode.PingPong && span > 0F)
                    time = Mathf.PingPong(time - begTime, span) + begTime;
                else
                    time = endTime;
            }
            return time;
        }

        // The index of the first key later than time.
        private int UpperBound(float time)
        {
            int lo = 0;
            int hi = curve.Count;
            while (lo < hi)
            {
                int mid = (lo + hi) / 2;
                if (curve[mid].time <= time)
                    lo = mid + 1;
                else
                    hi = mid;
            }
            return lo;
        }

        // The index of the first key not earlier than time.
        private int LowerBound(float time)
        {
            int lo = 0;
            int hi = curve.Count;
            while (lo < hi)
            {
                int mid = (lo + hi) / 2;
                if (curve[mid].time < time)
                    lo = mid + 1;
                else
                    hi = mid;
            }
            return lo;
        }

        // The cubic through p0 (t = 0) and p1 (t = 1) with slopes m0 and m1 there (slopes per unit of t).
        private static float HermiteInterpolate(float t, float p0, float m0, float m1, float p1)
        {
            float a = 2.0F * p0 + m0 - 2.0F * p1 + m1;
            float b = -3.0F * p0 - 2.0F * m0 + 3.0F * p1 - m1;
            float c = m0;
            float d = p0;
            return t * (t * (a * t + b) + c) + d;
        }
    }
}
