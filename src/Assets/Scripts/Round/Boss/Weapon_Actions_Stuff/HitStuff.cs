/*
 * Picks a random hit-reaction clip for a given hittable type and limits how often reactions play.
 * It groups the clips by type on first use. Picking a clip moves the next allowed reaction time
 * forward by the clip's length, and HitAvailable compares that time with the current time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Round.Swarm;
using UnityEngine;

namespace Brarorix.Concept.Round.Boss
{
	[Serializable]
	public class HitStuff
	{
		[Serializable]
		public class AnimationStuff
		{
			public string Name;
			public AnimationClip AnimationClip;
			public HittableType HittableType;
		}
		
		public AnimationStuff[] HitAnimations;

		/// <summary>
		/// Built lazily on the first GetRandomAnimation call; later changes to HitAnimations are
		/// not picked up.
		/// </summary>
		private Dictionary<HittableType, List<AnimationStuff>> hitAnimationsByHittableType;

		private bool isInit = false;
		/// <summary>
		/// Starting at 0 makes HitAvailable true from the start.
		/// </summary>
		private float nextHitTime = 0;
		
		public bool HitAvailable()
		{
			return nextHitTime <= Time.time;
		}
		
		public AnimationClip GetRandomAnimation(HittableType hittableType)
		{
			Init();
			List<AnimationStuff> targetList = null;

			// An unknown type falls back to the first group the dictionary yields, or to null when
			// there are no clips at all.
			targetList = hitAnimationsByHittableType.ContainsKey(hittableType) ? hitAnimationsByHittableType[hittableType] : hitAnimationsByHittableType.Values.FirstOrDefault();
						
			if (targetList == null || targetList.Count <= 0)
			{
				// With no clip to play, reactions become available again at once.
				nextHitTime = Time.time; 
				return null;
			}

			// The integer Random.Range excludes its upper bound, giving an index from 0 to Count -
			// 1.
			var animationClip = targetList[UnityEngine.Random.Range(0, targetList.Count)].AnimationClip;

			// A 1.5 s clip picked at time 10 blocks further reactions until 11.5.
			nextHitTime = Time.time + animationClip.length; 
			return animationClip;
		}

		private void Init()
		{
			if (isInit)
				return;
			hitAnimationsByHittableType = new Dictionary<HittableType, List<AnimationStuff>>();
			foreach (var animationStuff in HitAnimations)
			{
				if (!hitAnimationsByHittableType.ContainsKey(animationStuff.HittableType))
				{
					hitAnimationsByHittableType.Add(animationStuff.HittableType, new List<AnimationStuff>());
				}
				hitAnimationsByHittableType[animationStuff.HittableType].Add(animationStuff);
			}

			isInit = true;
		}
	}
}
