/*
 * Declares a global test bean whose DoWork returns a string.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Injectro.Test
{
    public interface IGlobalBean : IBean
    {
        string DoWork();
    }
}
