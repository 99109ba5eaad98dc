/*
 * Declares money pickup kinds, numbered from 100, and a bean that drops one or several pickups at
 * a position and handles a player collecting one.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.PickUp
{
    public enum PickUpType
    {
        MoneySmall = 100,
        MoneyMiddle = 101,
        MoneyBig = 102,
        MoneyBoss = 103,
    }

    public interface IPickUpManager : IBean
    {
        void PlayerCollectPickUp(BasePickUpObject pickUpObject);
        void DropPickUp(PickUpType pickUpType, Vector3 position);
        void DropPickUp(PickUpType[] pickUpTypes, Vector3 position);
    }
}
