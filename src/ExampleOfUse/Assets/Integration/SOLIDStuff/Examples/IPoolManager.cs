/*
 * Declares a pool bean that hands out objects by name and takes them back.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Injectro.Example
{
    public interface IPoolManager : IBean
    {
        GameObject GetFromPool(string name);
        void ReturnToPool(GameObject gameObject);
    }
}
