/*
 * Asset that lists, for each pickup type, the prefab, effects, sounds, auto-destroy delay and drop
 * animation settings. It also holds shared default drop settings, and each pickup has a flag and
 * its own custom settings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Brarorix.Concept.Round.PickUp
{
    public class PickUpDataBase  : ScriptableObject
    {
        public List<PickUpSettings> PickUps;
        public PickUpDropAnimationSettings DefaultDropAnimationSettings;
    }

    [Serializable]
    public class PickUpSettings
    {
        public PickUpType PickUpType;
        public BasePickUpObject PickUpPrefab;
        
        [SelectiveString("VisualEffect")]
        public string DropVFX;
        [SelectiveString("VisualEffect")]
        public string DestroyVFX;
        [SelectiveString("VisualEffect")]
        public string IndicatorVFX;
        [SelectiveString("SoundTypes")]
        public string DropSoundType;
        [SelectiveString("SoundTypes")]
        public string CollectSoundType;
        
        public float AutoDestroyDelay = 20;
        public bool UseCustomDropAnimationSettings;
        public PickUpDropAnimationSettings CustomDropAnimationSettings;
    }
    
    [Serializable]
    public class PickUpDropAnimationSettings
    {
        /// <summary>
        /// Fraction of the horizontal offset from start to landing at which the drop peaks.
        /// </summary>
        public float AnimateDropDownPartDistance = 0.7f;
        /// <summary>
        /// Fraction of DropAnimteLength spent rising to the peak; the rest is the fall.
        /// </summary>
        public float AnimateDropDownPartTime = 0.4f;
        /// <summary>
        /// Maximum length of the downward raycast that finds the landing surface.
        /// </summary>
        public float RayCastSize = 30;
        public float DropRadius = 1.5f;
        public float DropHigh = 2f;
        /// <summary>
        /// Height added above the hit point for the resting position.
        /// </summary>
        public float YOffset = 0.5f;
        public float DropAnimteLength = 0.5f;

    }

}
