using System;
using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.UIPanel
{
    [Singleton]
    public class PanelManager : MonoBehaviour, IPanelManager
    {
        private readonly List<IView> openedViews = new List<IView>();
        private IView contentView;
        private IView focusedView;

        public void OpenPanel(IView view)
        {
            if (openedViews.Contains(view))
            {
                return;
            }

            if (view.GetViewType() == ViewType.Content)
            {
                if (contentView != null)
                {
                    contentView.Close();
                }

                contentView = view;
            }

            openedViews.Add(view);
            view.GetGameObject().SetActive(true);
            IUIController controller = view.GetCurrrentController();
            if (controller != null)
            {
                controller.OnOpen();
            }

            UpdateFocus();
        }

        public void OpenPanel(IView view, string path)
        {
            OpenPanel(view);
            view.GetGameObject().transform.Find(path).gameObject.SetActive(true);
        }

        public void ClosePanel(IView view)
        {
            if (!openedViews.Remove(view))
            {
                return;
            }

            if (view == contentView)
            {
                contentView = null;
            }

            if (view == focusedView)
            {
                focusedView = null;
                view.OnFocusLost();
            }

            view.GetGameObject().SetActive(false);
            IUIController controller = view.GetCurrrentController();
            if (controller != null)
            {
                controller.OnClose();
            }

            UpdateFocus();
        }

        public IView GetCurrentOpenedContentView()
        {
            return contentView;
        }

        public Boolean IsHaveOpenedPopup()
        {
            return openedViews.Exists(view => view.GetViewType() == ViewType.PopUp);
        }

        private void UpdateFocus()
        {
            IView view = openedViews.LastOrDefault(opened => opened.GetViewType() == ViewType.PopUp && opened.IsOverlapFocus())
                         ?? contentView;
            if (view == focusedView)
            {
                return;
            }

            if (focusedView != null)
            {
                focusedView.OnFocusLost();
            }

            focusedView = view;
            if (view != null)
            {
                view.OnFocus();
            }
        }
    }
}
