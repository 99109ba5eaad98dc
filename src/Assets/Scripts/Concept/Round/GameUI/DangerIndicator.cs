/*
 * Holds the fading and positioning components of one danger indicator.
 */
using UnityEngine;

namespace Brarorix.Concept.Round.GameUI
{
    public class DangerIndicator : MonoBehaviour
    {
        public CanvasGroup CanvasGroup;
        public RectTransform RectTransform;
    }
}
