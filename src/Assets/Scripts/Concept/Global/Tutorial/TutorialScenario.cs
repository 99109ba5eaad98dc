/*
 * Serializable tutorial data: each scenario names a scene and an ordered list of elements, each
 * giving an agent key, a pointer type, a description key and an analytics key.
 */
using UnityEngine;

namespace Brarorix.Concept.Global.Tutorial
{
    [System.Serializable]
    public class TutorialScenario
    {
        [SelectiveString("SceneNames")] public string ScenarioScene;
        public bool CanSkipped;
        public TutorialScenarioElement[] ScenarioElements;
        /// <summary>
        /// Set at runtime by the manager when the last element completes.
        /// </summary>
        [HideInInspector] public bool IsPassed;
    }

    [System.Serializable]
    public class TutorialScenarioElement
    {
        [SelectiveString("TutorialUIElements")]
        public string UIElementKey;

        public TutorialPointerType PointerType;
        public string DescriptionKey;
        public string AnalyticsKey;
    }
}
