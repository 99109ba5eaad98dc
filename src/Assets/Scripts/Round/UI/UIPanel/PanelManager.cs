/*
 * Keeps the list of open views and the set of views that has focus. OpenPanel shows a view and
 * calls its controller's OnOpen; for a content view it first asks the current content view to
 * Close. ClosePanel removes focus, hides the view and calls OnClose. Both finish with UpdateFocus,
 * which compares the wanted focus set with the current one and sends OnFocusLost and OnFocus only
 * to views whose state changed.
 */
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
        private readonly List<IView> focusedViews = new List<IView>();
        private IView contentView;

        public void OpenPanel(IView view)
        {
            // Reopening an open view is ignored, so OnOpen runs once per opening.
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
            // Remove's result doubles as the check that the view was open.
            if (!openedViews.Remove(view))
            {
                return;
            }

            if (view == contentView)
            {
                contentView = null;
            }

            if (focusedViews.Remove(view))
            {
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

        // The toolbars stand beside the content view and share its focus.
        private void UpdateFocus()
        {
            // Example: content C, toolbar T, then popups P1 and P2 with only P1 overlapping focus
            // gives focus to P1 alone, and closing P1 returns it to C and T. With no content view
            // and no such popup, view is null, equals contentView, and the open toolbars alone are
            // focused.
            IView view = openedViews.LastOrDefault(opened => opened.GetViewType() == ViewType.PopUp && opened.IsOverlapFocus())
                         ?? contentView;
            List<IView> focused = openedViews
                .Where(opened => opened == view || (view == contentView && opened.GetViewType() == ViewType.Toolbar)).ToList();

            // The ToList copies let focusedViews change inside the loops.
            foreach (IView lost in focusedViews.Except(focused).ToList())
            {
                focusedViews.Remove(lost);
                lost.OnFocusLost();
            }

            foreach (IView gained in focused.Except(focusedViews).ToList())
            {
                focusedViews.Add(gained);
                gained.OnFocus();
            }
        }
    }
}
