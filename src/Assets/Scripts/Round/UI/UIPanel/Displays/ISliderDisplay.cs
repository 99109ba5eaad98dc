/*
 * Declares a display extension taking a float value and its min-max range.
 */
namespace Brarorix.Concept.Round.UIPanel.Displays
{
    interface ISliderDisplay : IDisplay
    {
        void SetValue(float value);
        void SetRange(float min, float max);
    }
}
