/*
 * Wraps one playing sound. It takes an AudioSource from the pool, plays a clip on it and can
 * follow a Transform. On Destroy it restores the source and returns it to the pool. The manager
 * polls IsExpired and PerformUpdate and calls Destroy when it drops the playback.
 */
using Brarorix.Concept.Common.Pool;
using UnityEngine;

namespace Brarorix.Concept.Global.Sound
{
	public class Playback
	{
		public readonly int Id;

		private readonly AudioSource sourceInstance;
		private readonly float expireTime;
		private readonly Transform targetTransform;
		private readonly IPoolManager pool;
		private readonly float defaultPitch;
		private readonly float defaultVolume;

		public Playback(int id, IPoolManager pool, RuntimeSoundInfo soundInfo, float volumeScale)
		{
			Id = id;
			this.pool = pool;
			sourceInstance = this.pool.GetFromPool(soundInfo.SourcePrefab);
			// The pooled source's configured pitch and volume are saved so Destroy can undo
			// SetPitch and the volume scaling before the source goes back to the pool.
			defaultPitch = sourceInstance.pitch;
			defaultVolume = sourceInstance.volume;
			// Expiry is the clip length from now: a 1.5 s clip started at time 10 expires at 11.5.
			// Later pitch changes don't move this time.
			expireTime = Time.time + soundInfo.Clip.length;
			sourceInstance.transform.position = Vector3.zero;
			sourceInstance.clip = soundInfo.Clip;
			// The scale is clamped to 0..1, so it can only lower the prefab's volume; a scale of 2
			// acts as 1.
			sourceInstance.volume *= Mathf.Clamp01(volumeScale);
			sourceInstance.Play();
		}

		public Playback(int id, IPoolManager pool, RuntimeSoundInfo soundInfo, Vector3 position, float volumeScale)
			:
			this(id, pool, soundInfo, volumeScale)
		{
			sourceInstance.transform.position = position;
		}

		public Playback(int id, IPoolManager pool, RuntimeSoundInfo soundInfo, Transform targetTransform, float volumeScale)
			:
			this(id, pool, soundInfo, volumeScale)
		{
			this.targetTransform = targetTransform;
			sourceInstance.transform.position = targetTransform.position;
		}

		/// <summary>
		/// Looping sources never expire here; they end only through an explicit stop.
		/// </summary>
		public bool IsExpired => sourceInstance.loop == false && Time.time >= expireTime;

		public void PerformUpdate()
		{
			// This uses Unity's object null check, so a destroyed target stops the following and
			// leaves the source at its last position.
			if (targetTransform)
			{
				sourceInstance.transform.position = targetTransform.position;
			}
		}

		public void SetPitch(float pitch)
		{
			sourceInstance.pitch = pitch;
		}

		public void Destroy()
		{
			if (sourceInstance.isPlaying)
			{
				sourceInstance.Stop();
			}

			sourceInstance.pitch = defaultPitch;
			sourceInstance.volume = defaultVolume;
			sourceInstance.clip = null;
			pool.ReturnToPool(sourceInstance);
		}
	}
}
