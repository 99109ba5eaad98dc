/*
 * Serializable per-weapon IK configuration, with a copy constructor and a lazily cached length for
 * the scatter weight curve.
 */
using System;
using System.Linq;
using UnityEngine;


namespace Brarorix.Concept.Round.Player
{
	[Serializable]
	public class WeaponIKSettings
	{
		[SelectiveString("RigPathways")]
		public string WeaponRigPathway;
		public RotateLimiter RotationLimiter;
			
		public WeaponIKPoints IKPointsPrefab;
        public AnimationCurve ReloadLeftHandIKWeightCurve;
		public AnimationCurve ScatterIKWeightCurve;		
        public float IKRecoilShift = 0.1f;

		/// <summary>
		/// -1 marks the length as not yet computed.
		/// </summary>
		private float scatterIKWeightCurveLength = -1;

		public WeaponIKSettings() {}
        /// <summary>
        /// Only the limiter is cloned. The prefab and both curves stay the same objects as in the
        /// original, and the cached length is not copied, so the copy recomputes it.
        /// </summary>
        public WeaponIKSettings(WeaponIKSettings original)
        {
			WeaponRigPathway = original.WeaponRigPathway;
			IKPointsPrefab = original.IKPointsPrefab;
			RotationLimiter = original.RotationLimiter.Clone();
            IKRecoilShift = original.IKRecoilShift;
			ReloadLeftHandIKWeightCurve = original.ReloadLeftHandIKWeightCurve;
			ScatterIKWeightCurve = original.ScatterIKWeightCurve;
        }

        public float GetScatterIKWeightCurveLength()
        {
			// A missing or empty curve has zero length, and nothing is cached.
			if(ScatterIKWeightCurve == null || ScatterIKWeightCurve.keys.Length <= 0)
				return 0.0f;

			// Only positive lengths are cached, so if the last key sits at time 0 the lookup
			// repeats on every call. For example, keys at 0 and 0.4 give a length of 0.4, which is
			// cached after the first call.
			if(scatterIKWeightCurveLength > 0)
				return scatterIKWeightCurveLength;

			scatterIKWeightCurveLength = ScatterIKWeightCurve.keys.Last().time;
			return scatterIKWeightCurveLength;
        }
    }
}
