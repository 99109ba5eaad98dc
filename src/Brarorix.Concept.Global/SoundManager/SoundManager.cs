/*
 * Central sound service. It builds the type-to-clip lookup after injection, starts playbacks that
 * each get a new id, and drives them from Update. Each playback sits both in a map keyed by id,
 * used by SetPitch and Stop, and in a round-robin queue that Update walks. Stop only marks an id;
 * the actual stop and the return to the pool happen when Update next reaches that playback, either
 * because of the mark or because it expired. Music and sound volumes are sent to mixer parameters
 * in decibels and saved to preferences.
 */
using System;
using System.Collections.Generic;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Global.Preference;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.Audio;

namespace Brarorix.Concept.Global.Sound
{
	[Singleton]
	[PostResolveDependency(typeof(IPreferenceManager))]
	public class SoundManager : MonoBehaviour, ISoundManager, IPostResolved
	{
		/// <summary>
		/// Update inspects at most this many playbacks per frame. With 50 active playbacks, each is
		/// checked roughly every third frame, so a stop or an expiry can take a few frames to take
		/// effect.
		/// </summary>
		private const int MaxSoundHandlesPerUpdate = 20;
		private const float MinDecibelLevel = -80;
		private const float SnapshotTransitionTime = 0.01f;
		private const string SoundVolumeKey = "soundVol";
		private const string MusicVolumeKey = "musicVol";

		/// <summary>
		/// The counter is static, so ids keep increasing across manager instances and scene loads.
		/// </summary>
		private static int playbackIdCounter = 0;
		private readonly ICollection<int> deletePlaybackIdSet = new HashSet<int>();
		private readonly IDictionary<int, Playback> activePlaybackMap = new Dictionary<int, Playback>();
		private readonly Queue<Playback> playbackQueue = new Queue<Playback>();

		[Inject] private readonly IPoolManager poolManager;
		[Inject] private readonly IPreferenceManager preferenceManager;
		public SoundDatabase SoundBase;
		public AudioMixer Mixer;
		[SerializeField] private AudioMixerSnapshot normalSnapshot;
		[SerializeField] private AudioMixerSnapshot pausedSnapshot;
		[Inject] private readonly SceneContext sceneContext;
		private IDictionary<string, List<RuntimeSoundInfo>> soundDictionary;
		private float curMusicVolume;
		private float curSoundVolume;

		/// <summary>
		/// Runs after injection. Outside test contexts it throws if any declared sound type has no
		/// clip, so those types are safe to look up in GetSoundInfo.
		/// </summary>
		public void PostResolved()
		{
			soundDictionary = SoundBase.GetDatabase();
			
			if(sceneContext.IsTestContext == false && IsDatabaseOk() == false)
			{
				throw new Exception("All types of sounds declared in SoundType selective string container should exist in database");
			}

			// Going through the setters applies the stored values to the mixer and saves them
			// again, using 0.5 when nothing was stored.
			SetMusicVolume(preferenceManager.LoadValue(KeysContainer.OptionsKeys.MusicVolumeKey, 0.5f));
			SetSoundVolume(preferenceManager.LoadValue(KeysContainer.OptionsKeys.SoundVolumeKey, 0.5f));
		}

		public void SetPause(bool isPaused)
		{
			if (isPaused)
			{
				pausedSnapshot.TransitionTo(SnapshotTransitionTime);
			}
			else
			{
				normalSnapshot.TransitionTo(SnapshotTransitionTime);
			}
		}

		public int Play(string type, float volumeScale = 1f)
		{
			playbackIdCounter++;
			// GetSoundInfo throws KeyNotFoundException for a type that is absent from the
			// database, and the counter has already advanced by then.
			Playback soundPlayback = new Playback(playbackIdCounter, poolManager, GetSoundInfo(type), volumeScale);
			RegisterPlayback(soundPlayback);
			return playbackIdCounter;
		}

		public int Play(string type, Vector3 position, float volumeScale = 1f)
		{
			playbackIdCounter++;
			Playback soundPlayback = new Playback(playbackIdCounter, poolManager, GetSoundInfo(type), position, volumeScale);
			RegisterPlayback(soundPlayback);
			return playbackIdCounter;
		}

		public int Play(string type, Transform targetTransform, float volumeScale = 1f)
		{
			playbackIdCounter++;
			Playback soundPlayback = new Playback(playbackIdCounter, poolManager, GetSoundInfo(type), targetTransform, volumeScale);
			RegisterPlayback(soundPlayback);
			return playbackIdCounter;
		}

		public float GetMusicVolume()
		{
			return curMusicVolume;
		}

		public float GetSoundVolume()
		{
			return curSoundVolume;
		}

		public void SetMusicVolume(float volume)
		{
			curMusicVolume = volume;
			Mixer.SetFloat(MusicVolumeKey, VolumeNormalizeToDecibel(curMusicVolume));
			preferenceManager.SaveValue(KeysContainer.OptionsKeys.MusicVolumeKey, curMusicVolume);
		}

		public void SetSoundVolume(float volume)
		{
			curSoundVolume = volume;
			Mixer.SetFloat(SoundVolumeKey, VolumeNormalizeToDecibel(curSoundVolume));
			preferenceManager.SaveValue(KeysContainer.OptionsKeys.SoundVolumeKey, curSoundVolume);
		}

		public void SetPitch(int playbackId, float pitch)
		{
			if (activePlaybackMap.TryGetValue(playbackId, out Playback playback))
			{
				playback.SetPitch(pitch);
			}
		}

		public void Stop(int id)
		{
			// Unknown or already removed ids are ignored. Marking instead of removing keeps the
			// map and queue in step, because only Update dequeues.
			if (activePlaybackMap.ContainsKey(id))
			{
				deletePlaybackIdSet.Add(id);
			}
		}

		/// <summary>
		/// Maps a linear 0..1 level to decibels: 1 gives 0 dB, 0.5 about -6 dB and 0.1 gives -20
		/// dB. Zero would give negative infinity, so it is pinned to -80.
		/// </summary>
		private static float VolumeNormalizeToDecibel(float normVal)
		{
			float volume;

			if (!Mathf.Approximately(normVal, 0f))
			{
				volume = 20 * Mathf.Log10(normVal);
			} else
			{
				volume = MinDecibelLevel;
			}

			return volume;
		}

		private void RegisterPlayback(Playback playback)
		{
			activePlaybackMap.Add(playback.Id, playback);
			playbackQueue.Enqueue(playback);
		}

		private void DeletePlayback(Playback playback)
		{
			// Clearing the mark stops the set from keeping ids whose playbacks are already gone.
			deletePlaybackIdSet.Remove(playback.Id);
			activePlaybackMap.Remove(playback.Id);
			playback.Destroy();
		}
		
		private RuntimeSoundInfo GetSoundInfo(string type)
		{
			IList<RuntimeSoundInfo> soundInfoList = soundDictionary[type];
			// The int overload of Random.Range excludes the upper bound, so each clip of the type
			// can be picked and the index stays in range.
			return soundInfoList[UnityEngine.Random.Range(0, soundInfoList.Count)];
		}

		private bool IsDatabaseOk()
		{
			bool ok = true;
			foreach (string key in SelectiveStringTagsContainer.SoundTypes)
			{
				if (soundDictionary.ContainsKey(key) == false)
				{
					ok = false;
					Debug.LogErrorFormat("No sound of type {0} found in SoundDatabase", key);
				}
			}

			return ok;
		}

		private void Update()
		{
			// The count is fixed before the loop, so playbacks re-enqueued in this loop aren't
			// visited twice in the same frame.
			int numberHandlesToProcess = Mathf.Min(MaxSoundHandlesPerUpdate, playbackQueue.Count);

			for (int i = 0; i < numberHandlesToProcess; ++i)
			{
				Playback soundPlayback = playbackQueue.Dequeue();
				if (soundPlayback.IsExpired || deletePlaybackIdSet.Contains(soundPlayback.Id))
				{
					DeletePlayback(soundPlayback);
				}
				else
				{
					soundPlayback.PerformUpdate();
					playbackQueue.Enqueue(soundPlayback);
				}
			}
		}
	}
}
