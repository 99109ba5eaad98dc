/*
 * Pair of callbacks for gaining and losing focus.
 */
namespace Brarorix.Concept.Common.BaseUIClasses
{
    public interface IFocusHandler
    {
        void OnFocus();
        void OnFocusLost();
    }
}
