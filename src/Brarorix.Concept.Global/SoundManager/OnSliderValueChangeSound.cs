/*
 * Plays the chosen sound whenever the attached Slider's value changes. It subscribes in OnEnable
 * and unsubscribes in OnDisable, so the listener exists only while the component is enabled.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Brarorix.Concept.Global.Sound
{
	[RequireComponent(typeof(Slider))]
	public class OnSliderValueChangeSound : MonoBehaviour
	{
		[SelectiveString("SoundTypes")]
		public string Sound;

		private ISoundManager soundManager;
		private Slider slider;

		private void Start()
		{
			soundManager = Injectro.Core.SceneContext.Instance.GetBean<ISoundManager>();
		}

		private void OnEnable()
		{
			slider = GetComponent<Slider>();
			slider.onValueChanged.AddListener(onValueChange);
		}

		private void OnDisable()
		{
			slider.onValueChanged.RemoveListener(onValueChange);
		}

		private void onValueChange(float value)
		{
			// OnEnable runs before Start, so value changes that arrive before Start has resolved
			// the manager play nothing.
			if (soundManager == null)
			{
				return;
			}

			soundManager.Play(Sound);
		}
	}
}
