/*
 * Defines the authored sound data: groups that each have a default source prefab and list typed
 * clips. It flattens this data into a lookup from each sound type to all the clips of that type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Brarorix.Concept.Global.Sound
{
	[Serializable]
	public class SoundGroup
	{
		public string Name;
		public AudioSource SourcePrefab;
		public List<SoundInfo> SoundList;
	}

	[Serializable]
	public class SoundInfo
	{
		[SelectiveString("SoundTypes")]
		public string Type;
		public AudioClip Clip;
		public AudioSource OverrideSourcePrefab;
	}

	public class SoundDatabase : ScriptableObject
	{
		public List<SoundGroup> Groups;

		public IDictionary<string, List<RuntimeSoundInfo>> GetDatabase()
		{
			IDictionary<string,List<RuntimeSoundInfo>> soundDictionary = new Dictionary<string,List<RuntimeSoundInfo>>();

			foreach (SoundGroup group in Groups)
			{
				foreach (SoundInfo sound in group.SoundList)
				{
					// An entry's own source prefab wins over its group's prefab. A type listed in
					// several groups gathers all its clips into one list, and the manager later
					// picks from that list at random.
					RuntimeSoundInfo runtimeSoundInfo = new RuntimeSoundInfo
					{
						Clip = sound.Clip,
						SourcePrefab = sound.OverrideSourcePrefab != null ? sound.OverrideSourcePrefab : group.SourcePrefab
					};

					if (soundDictionary.ContainsKey(sound.Type) == false)
					{
						soundDictionary.Add(sound.Type, new List<RuntimeSoundInfo>());
					}
					soundDictionary[sound.Type].Add(runtimeSoundInfo);
				}
			}

			return soundDictionary;
		}
	}
}
