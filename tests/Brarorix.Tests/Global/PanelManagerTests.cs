/*
 * Drives PanelManager with NSubstitute views in a scene of its own. Opening a content view must
 * close the previous one and focus the new one, and a popup must take the focus without replacing
 * the content view. Closing the popup must hide it, close its controller and give the focus back.
 */
using Brarorix.Concept.Common;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Round.UIPanel;
using NSubstitute;
using NUnit.Framework;
using UnityEngine;

namespace Brarorix.Tests.Global
{
    public class PanelManagerTests : TestPlayer
    {
        [Test]
        public void A_content_view_replaces_the_open_one_and_a_popup_takes_the_focus_until_it_closes()
        {
            PanelManager panels = null;
            Load("Panels", () => panels = Root<PanelManager>());
            IView home = View(ViewType.Content);
            IView shop = View(ViewType.Content);
            IView popup = View(ViewType.PopUp);

            panels.OpenPanel(home);
            panels.OpenPanel(shop);
            home.Received(1).Close();
            shop.Received(1).OnFocus();
            shop.GetCurrrentController().Received(1).OnOpen();

            panels.OpenPanel(popup);
            Assert.That(panels.IsHaveOpenedPopup(), Is.True);
            Assert.That(panels.GetCurrentOpenedContentView(), Is.SameAs(shop));
            shop.Received(1).OnFocusLost();
            popup.Received(1).OnFocus();

            panels.ClosePanel(popup);
            Assert.That(popup.GetGameObject().activeSelf, Is.False);
            popup.GetCurrrentController().Received(1).OnClose();
            // The shop has been focused twice: once when it opened and once when the popup closed.
            shop.Received(2).OnFocus();
        }

        private static IView View(ViewType type)
        {
            // Each substitute reports its type, overlapping focus and a controller, and owns a
            // real GameObject so that closing it has an object to deactivate.
            IView view = Substitute.For<IView>();
            view.GetViewType().Returns(type);
            view.IsOverlapFocus().Returns(true);
            view.GetGameObject().Returns(new GameObject(type.ToString()));
            view.GetCurrrentController().Returns(Substitute.For<IUIController>());
            return view;
        }
    }
}
