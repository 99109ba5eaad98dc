/*
 * A concrete mark that keeps the base mark's show, hide and click behaviour unchanged.
 */
namespace Brarorix.Concept.Round.UIMark
{
    public class SimpleMark : UIMarkBase
    {
    
    }
}
