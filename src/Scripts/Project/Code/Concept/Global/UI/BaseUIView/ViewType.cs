/*
 * View layers. Content is 0, so it is the default, followed by Toolbar and PopUp.
 */
namespace Brarorix.Concept.Common.BaseUIClasses
{
    public enum ViewType
    {
        Content,
        Toolbar,
        PopUp,
    }
}
