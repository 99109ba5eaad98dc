/*
 * A single fading UI image used as a particle. Emit pins it at a random anchor point inside its
 * parent at full white, and Update fades it linearly to clear over the given time, then calls Stop
 * to hide it. IsFree tells an emitter when the particle can be reused.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Round.GameUI
{
    [RequireComponent(typeof(Image))]
    public class UIPseudoparticle : MonoBehaviour
    {
        [SerializeField]
        private Image image;
        
        private float fadeTime;
        private float curFadeTime;

        public bool IsFree => this.curFadeTime <= 0;

        public void Emit(float fadeTime)
        {
            this.SetRandomPosition();
            
            this.image.color = Color.white;
            this.fadeTime = fadeTime;
            this.curFadeTime = fadeTime;
            this.image.enabled = true;
        }

        public void Stop()
        {            
            this.image.color = Color.clear;
            this.curFadeTime = 0;
            this.image.enabled = false;
        }

        private void SetRandomPosition()
        {
            // Setting both anchors to the same random point pins the image there, and a zero
            // anchoredPosition removes any leftover offset.
            var position = new Vector2(Random.Range(0, 1f), Random.Range(0, 1f));
            this.image.rectTransform.anchorMax = position;
            this.image.rectTransform.anchorMin = position;
            this.image.rectTransform.anchoredPosition = Vector2.zero;
        }

        void Update()
        {
            if (this.IsFree)
            {
                return;
            }
            
            this.curFadeTime -= Time.deltaTime;

            // Example: fadeTime 2 with 0.5 s left gives a factor of 0.25, so every colour channel,
            // alpha included, is 0.25.
            this.image.color = Color.Lerp(Color.clear, Color.white, this.curFadeTime / this.fadeTime);
            
            if(this.IsFree)
            {
                this.Stop();
            }
        }
    }
}
