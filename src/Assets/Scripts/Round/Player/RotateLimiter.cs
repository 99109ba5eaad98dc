/*
 * A serializable aim limit: a rotation must stay within YLimit degrees of the root rotation
 * combined with MiddleRotation; Clone copies both fields.
 */
using System;
using UnityEngine;

namespace Brarorix.Concept.Round.Player
{
	[Serializable]
	public class RotateLimiter
	{
		public Quaternion MiddleRotation = Quaternion.identity;
		public int YLimit;

		public RotateLimiter Clone()
		{
			var limiter = new RotateLimiter();
			limiter.MiddleRotation = MiddleRotation;
			limiter.YLimit = YLimit;
			return limiter;
		}

		/// <summary>
		/// Beyond the limit, the rotation is lerped back by YLimit / angle; a limit of 60 against
		/// an angle of 90 gives 0.67. isClampedY reports whether the remaining yaw gap is still
		/// over half the limit.
		/// </summary>
		public void ClampRotation(Quaternion rootRotation, ref Quaternion rotation, out bool isClampedY)
		{
			isClampedY = false;
			rootRotation *= MiddleRotation;
			var angle = Quaternion.Angle(rootRotation, rotation);
			
			if (angle > YLimit)
			{
				rotation = Quaternion.Lerp(rootRotation, rotation, YLimit / angle);
				isClampedY = Mathf.Abs(Mathf.DeltaAngle(rootRotation.eulerAngles.y, rotation.eulerAngles.y)) > YLimit/2f;
			}
		}
	}
}
