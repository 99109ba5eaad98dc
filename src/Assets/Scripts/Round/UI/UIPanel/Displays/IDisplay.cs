/*
 * Internal interface with no members, usable only as a marker type.
 */
namespace Brarorix.Concept.Round.UIPanel.Displays
{
    interface IDisplay
    {
    }
}
