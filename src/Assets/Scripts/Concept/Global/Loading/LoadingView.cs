/*
 * Loading screen that shows a progress percentage driven by elapsed time, not by real load
 * progress. The value creeps toward 99 while open, alongside a random localized hint, a mission
 * text and a background. Open resets the progress only when the view is not already open. Close
 * jumps to 100 and hides the object 0.1 s later.
 */
using UnityEngine;
using UnityEngine.UI;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Localization;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global.Loading
{
	public class LoadingView : MonoBehaviour, ILoadingView
	{
		private const string PercentagePostfix = " %";
		private const float ProgressTime = 120.0f;

		public Slider LoadingSlider;
		public Text LoadingPercentageText;
		public Text MissionUpText;
		public Text DownText;
		public Image LoadingBackground;
		[Space]
		public Sprite StandartBackgroundSprite;
		[Inject]
		private ILocalizationManager localizationManager;

		private readonly string[] hintKeys = {"Hint1", "Hint2", "Hint3"};
		private bool isOpened;
		private int displayedValue;
		private float progressTimer;

		/// <summary>
		/// A repeat Open keeps the current progress but still picks and shows a new random hint.
		/// </summary>
		public void Open() {
			if(!isOpened) {
				displayedValue = 2;
				progressTimer = 0;
				SetLoadingPercent(displayedValue);
			}
			isOpened = true;
			gameObject.SetActive(true);
			string hint = hintKeys[Random.Range(0, hintKeys.Length)];
			SetDownText(localizationManager.Translate(hint));
		}

		public void Close()
		{
			isOpened = false;
			SetLoadingPercent(100);
			// Invoke looks the method up by its string name, so renaming Deactivate stops the view
			// from hiding.
			Invoke("Deactivate", 0.1f);
		}

		public void OnFocus()
		{
		}

		public void OnFocusLost()
		{
		}
		
		public IUIController GetCurrrentController()
		{
			return null;
		}

		public GameObject GetGameObject()
		{
			return gameObject;
		}

		public ViewType GetViewType()
		{
			return ViewType.Content;
		}

		public bool IsOverlapFocus()
		{
			return true;
		}

		public void SetMissionText(string message)
		{
			MissionUpText.text = message;
		}

		public void SetDownText(string message)
		{
			DownText.text = message;
		}

		public void SetLoadingBackground(Sprite background)
		{
			// A null background falls back to StandartBackgroundSprite.
			LoadingBackground.sprite = background == null ? StandartBackgroundSprite : background;
		}

		private void Deactivate()
		{
			gameObject.SetActive(false);
		}

		private void Update()
		{
			if (!isOpened)
				return;
			
			float progressValue = progressTimer / ProgressTime;
			// Mathf.Lerp clamps t to 1, so 99 is reached once 120 s have passed. The int cast
			// truncates, so at first the value stays put: at t = 0.001, 2 + 97 * 0.001 = 2.097
			// becomes 2. At 6 s, t = 0.05 and 2 + 97 * 0.05 = 6.85 becomes 6. Each frame lerps
			// from the value it has already shown, so the gains add up.
			displayedValue = (int)Mathf.Lerp(displayedValue, 99, progressValue);
			SetLoadingPercent(displayedValue);
			progressTimer += Time.deltaTime;
		}

		private void SetLoadingPercent(float percent)
		{
			LoadingSlider.value = percent;
			// Produces text such as "6 %" from whole-number inputs.
			LoadingPercentageText.text = percent + PercentagePostfix;
		}
	}
}
