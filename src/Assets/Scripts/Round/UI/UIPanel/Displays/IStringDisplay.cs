/*
 * Declares a display extension that takes a string value to show.
 */
namespace Brarorix.Concept.Round.UIPanel.Displays
{
    interface IStringDisplay: IDisplay
    {
        void SetValue(string value);
    }
}
