/*
 * Shows blood splatter by emitting one randomly chosen idle image from a fixed list, fading it
 * over fadeTime seconds.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Brarorix.Concept.Round.GameUI
{
    public class BloodEmitter : MonoBehaviour
    {
        [SerializeField] private List<UIPseudoparticle> bloodImagesList;
        [SerializeField] private float fadeTime;
        
        public void Emit()
        {
            var list = bloodImagesList.FindAll(item => item.IsFree);
            // When every image is busy the call does nothing instead of restarting one.
            if (list.Count <= 0)
            {
                return;
            }
            
            list[Random.Range(0,list.Count)].Emit(fadeTime);
        }

        public void Stop()
        {
            bloodImagesList.ForEach(pseudoparticle => pseudoparticle.Stop());
        }
    }
}
