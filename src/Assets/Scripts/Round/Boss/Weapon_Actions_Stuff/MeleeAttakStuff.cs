/*
 * Holds a boss's melee settings and timing state. MeleeAttakAvailable accepts an attack only when
 * the cooldown has passed, the target is within reach and the previous hit is confirmed. On
 * success it records the time, rolls a new delay and clears the confirmation. StartAttackHit then
 * picks a random clip, schedules the hit-confirmation time inside it and stretches the delay to at
 * least the clip's length. Within this class, the confirmation is set back to true only when
 * StartAttackHit finds no clip.
 */
using System;
using UnityEngine;

namespace Brarorix.Concept.Round.Boss
{
	[Serializable]
	public class MeleeAttakStuff
	{
		public MeleeAttakAnimationStuff[] MeleeAttakAnimationClips;
		public Vector3 EffectLocalOffset = Vector3.zero;
		[SelectiveString("SoundTypes")] public string HitSoundEffect;
		[SelectiveString("VisualEffect")] public string HitVisualEffect;

		/// <summary>
		/// Vector2.up is (0,1), so both ranges default to 0 to 1.
		/// </summary>
		public Vector2 MeleeAttakDelayRange = Vector2.up;
		public Vector2 MeleeAttakDamageRange = Vector2.up;

		public float MeleeAttakDistance = 2f;

		private float lastMeleeAttakTime = 0;
		private float lastMeleeAttakDelay = 0;

		[HideInInspector] public bool AttackHitConfirmed = true; 
		[HideInInspector] public float HitConfirmeTime = float.MaxValue;
		
		public AnimationClip StartAttackHit()
		{
			var animation = GetRandomAnimationClip();

			if (animation == null || animation.MeleeAttakAnimationClip == null)
			{
				AttackHitConfirmed = true;
				return null;
			}

			// A 2 s clip at speed 1 with NormalizedHitTime 0.5 sets HitConfirmeTime to now + 1.
			float animationLength = animation.MeleeAttakAnimationClip.length * animation.MeleeAttakAnimationSpeed;
			HitConfirmeTime = Time.time + animationLength  * animation.NormalizedHitTime;
			// If the rolled delay was 1.2 and the clip lasts 2, the cooldown becomes 2, so attacks
			// never overlap their animation.
			lastMeleeAttakDelay = Mathf.Max(animationLength, lastMeleeAttakDelay);
			return animation.MeleeAttakAnimationClip;
		}

		public bool MeleeAttakAvailable(float time, float distance)
		{
			// The cooldown is measured from the time the caller passes in, but the stored start
			// time is Time.time.
			if (time - lastMeleeAttakTime < lastMeleeAttakDelay || distance > MeleeAttakDistance || !AttackHitConfirmed)
			{
				return false;
			}

			lastMeleeAttakTime = Time.time;
			// The float Random.Range includes both bounds.
			lastMeleeAttakDelay = UnityEngine.Random.Range(MeleeAttakDelayRange.x, MeleeAttakDelayRange.y);
			AttackHitConfirmed = false;
			return true;
		}

		public float GetDamage()
		{
			// Damage is a float drawn between the range's x and y.
			return UnityEngine.Random.Range(MeleeAttakDamageRange.x, MeleeAttakDamageRange.y);
		}
		
		public MeleeAttakAnimationStuff GetRandomAnimationClip()
		{
			if (MeleeAttakAnimationClips == null || MeleeAttakAnimationClips.Length <= 0)
			{
				return null;
			}
			// The integer Random.Range excludes the array length, so the index always stays in
			// range.
			return MeleeAttakAnimationClips[UnityEngine.Random.Range(0, MeleeAttakAnimationClips.Length)];
		}

		[Serializable]
		public class MeleeAttakAnimationStuff
		{
			public string Name;
			public AnimationClip MeleeAttakAnimationClip;
			public float MeleeAttakAnimationSpeed = 1f;
			[Range(0,1)]public float NormalizedHitTime = 0.5f;
		}
	}
}
