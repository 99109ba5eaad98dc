/*
 * Declares a third prototype test bean whose DoWork returns a string.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Injectro.Test
{
    public interface IPrototypeBean3 : IBean
    {
        string DoWork();
    }
}
