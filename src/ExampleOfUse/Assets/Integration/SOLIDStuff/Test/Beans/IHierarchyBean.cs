/*
 * Declares a hierarchy test bean whose DoWork returns a string.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Injectro.Test
{
    public interface IHierarchyBean : IBean
    {
        string DoWork();
    }
}
