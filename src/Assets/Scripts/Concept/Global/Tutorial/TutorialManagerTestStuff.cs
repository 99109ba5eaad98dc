/*
 * Scene references read by the tutorial manager test: a pointer, and agents listed in step order.
 */
using UnityEngine;

namespace Brarorix.Concept.Global.Tutorial.Test
{
    public class TutorialManagerTestStuff : MonoBehaviour
    {
        public RectTransform Pointer;
        public BaseTutorialAgent[] Agents;
    }
}
