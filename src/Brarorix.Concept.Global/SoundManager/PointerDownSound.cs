/*
 * Plays the chosen sound when a pointer is pressed on this UI element, using the sound manager
 * resolved from the scene context in Start.
 */
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Brarorix.Concept.Global.Sound
{
	public class PointerDownSound : MonoBehaviour, IPointerDownHandler
	{
		[SelectiveString("SoundTypes")]
		public string Sound;

		private ISoundManager soundManager;

		private void Start()
		{
			soundManager = SceneContext.Instance.GetBean<ISoundManager>();
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			soundManager.Play(Sound);
		}
	}
}
