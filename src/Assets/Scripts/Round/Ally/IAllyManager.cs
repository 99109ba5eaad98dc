/*
 * Extends IBean and declares no members of its own.
 */
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Round.Ally
{
    public interface IAllyManager : IBean
    {
    }
}
