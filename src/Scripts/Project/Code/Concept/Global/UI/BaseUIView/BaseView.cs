/*
 * Base for panel views. Open and Close set IsOpened and pass the view to the panel manager, and
 * after injection a view not yet opened hides its object. Focus changes go first to the current
 * controller, when there is one, and then to every IFocusHandler under the view, inactive ones
 * included.
 */
using Brarorix.Concept.Round.UIPanel;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Common.BaseUIClasses
{
    // A view's PostResolved runs in the first round, before the beans that open it in theirs.
    [PostResolveDependency]
    public abstract class BaseView : MonoBehaviour, IView, IPostResolved
    {
        [Inject]
        private IPanelManager panelManager;

        protected bool IsOpened;

        public virtual void PostResolved()
        {
            // A view opened before its PostResolved stays active; otherwise it starts hidden.
            if (!IsOpened)
            {
                gameObject.SetActive(false);
            }
        }

        public virtual void Open()
        {
            IsOpened = true;
            panelManager.OpenPanel(this);
        }

        public virtual void Close()
        {
            IsOpened = false;
            panelManager.ClosePanel(this);
        }

        public virtual void OnFocus()
        {
            IUIController controller = GetCurrrentController();
            if (controller != null)
            {
                controller.OnFocus();
            }

            // Passing true also finds handlers on inactive objects and on this object itself.
            foreach (IFocusHandler focusHandler in GetComponentsInChildren<IFocusHandler>(true))
            {
                focusHandler.OnFocus();
            }
        }

        public virtual void OnFocusLost()
        {
            IUIController controller = GetCurrrentController();
            if (controller != null)
            {
                controller.OnFocusLost();
            }

            foreach (IFocusHandler focusHandler in GetComponentsInChildren<IFocusHandler>(true))
            {
                focusHandler.OnFocusLost();
            }
        }

        public abstract IUIController GetCurrrentController();

        public abstract ViewType GetViewType();

        public GameObject GetGameObject()
        {
            return gameObject;
        }

        public virtual bool IsOverlapFocus()
        {
            return true;
        }
    }
}
