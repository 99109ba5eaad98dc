/*
 * Declares a bean that tells whether a game object is in an active sector.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Injectro.Example
{
    public interface ISectorManager : IBean
    {
        bool IsInActiveSector(GameObject gameObject);
    }
}
