/*
 * Marker type for the menu context that adds no members.
 */
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu
{
    public interface IMenuContext : IBean
    {
    }
}
