/*
 * Declares a display extension that takes an integer value to show.
 */
namespace Brarorix.Concept.Round.UIPanel.Displays
{
    interface IIntDisplay: IDisplay
    {
        void SetValue(int value);
    }
}
