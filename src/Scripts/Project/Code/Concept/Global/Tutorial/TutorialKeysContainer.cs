/*
 * Key for the tutorial-passed flag; its value is TutorialPassed.
 */
namespace Brarorix.Concept.Global
{
    public static class TutorialKeysContainer
    {
        public const string TutorialPassedKey = "TutorialPassed";
    }
}
