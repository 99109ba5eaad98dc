/*
 * Declares a slave test bean whose DoWork returns a string.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Injectro.Test
{
    public interface ISlaveBean : IBean
    {
        string DoWork();
    }
}
