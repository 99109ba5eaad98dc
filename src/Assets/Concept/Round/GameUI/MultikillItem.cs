/*
 * Holds the Animator and Image that GameView sets when it shows a multikill banner.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Round.GameUI
{
    public class MultikillItem : MonoBehaviour
    {
        public Animator Animator;
        public Image Image;
    }
}
