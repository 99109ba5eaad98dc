/*
 * Extends IBean and declares no members of its own.
 */
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global.Achivements
{
    public interface IAchivementsManager : IBean
    {
    }
}
