/*
 * Plays the configured sound at full volume scale each time the Button on the same object is
 * clicked. The sound manager is taken from the scene context in Start.
 */
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Global.Sound
{
	[RequireComponent(typeof(Button))]
	public class ButtonClickSound : MonoBehaviour
	{
		[SelectiveString("SoundTypes")]
		[SerializeField]
		private string sound;
		private ISoundManager soundManager;

		private void Start()
		{
			soundManager = SceneContext.Instance.GetBean<ISoundManager>();
			GetComponent<Button>().onClick.AddListener(PlaySound);
		}

		private void PlaySound()
		{
			soundManager.Play(sound, 1);
		}
	}
}
