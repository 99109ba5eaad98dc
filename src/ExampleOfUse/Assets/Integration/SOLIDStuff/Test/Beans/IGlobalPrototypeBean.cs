/*
 * Declares a global prototype test bean whose DoWork returns a string.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Injectro.Test
{
    public interface IGlobalPrototypeBean : IBean
    {
        string DoWork();
    }
}
