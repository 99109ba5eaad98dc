/*
 * One-time offer view opened for a weapon id, with accept and decline clicks.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Menu.OneTimeOffer
{
    public interface IOneTimeOfferView : IView, IBean
    {
        void OpenForWeapon(int weaponID);

        void DeclineButtonClick();

        void AcceptButtonClick();
    }
}
