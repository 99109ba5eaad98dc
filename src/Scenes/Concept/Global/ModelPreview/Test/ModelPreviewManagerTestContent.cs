/*
 * Holds the preview prefab and the two target rects that ModelPreviewManagerTest shows it in.
 */
using UnityEngine;

namespace Brarorix.Concept.Global.ModelPreview.Test
{
    public class ModelPreviewManagerTestContent: MonoBehaviour
    {
        public GameObject PreviewMode1;
        public RectTransform RectTransform1;
        public RectTransform RectTransform2;
    }
}
