/*
 * Declares a second global test bean whose DoWork returns a string.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Injectro.Test
{
    public interface IGlobalBean2 : IBean
    {
        string DoWork();
    }
}
