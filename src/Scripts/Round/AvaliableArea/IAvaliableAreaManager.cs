/*
 * Play-area bean: sets a sphere by centre and radius, updates from current and next route points,
 * switches the InvisibleWallType, disables a target effect, and reports the radius and whether a
 * point is inside.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.AvaliableArea
{
    public interface IAvaliableAreaManager : IBean
    {
        void SetSphereArea(Vector3 position, float radius);

        void RoutePointUpdated(Vector3 curPosition, Vector3 nextPosition);

        void DisableTargetEffect();

        void SwapSphereAreaType(InvisibleWallType type);

        float GetAreaRadius();
        
        bool IsInArea(Vector3 point);
    }
}
