/*
 * Limited offer view whose only members are the accept and decline button clicks.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Goods;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Menu.LimitedOffer
{
    public interface ILimitedOfferView : IView, IBean
    {
        void AcceptButtonClick();

        void DeclineButtonClick();
    }
}
