/*
 * Shows a model prefab in a given RectTransform, stops the preview, and triggers a model action.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Global.ModelPreview
{
    public interface IModelPreviewManager: IBean
    {
        void StartShow(GameObject modelPrefab, RectTransform place);
        void StopShow();
        void TriggerModelAction();
    }
}
