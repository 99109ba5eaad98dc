/*
 * Event payload with the level, the experience gained into it, and that level's threshold.
 */
using Brarorix.Concept.Common;

namespace Brarorix.Concept.Menu.Level
{
    public class LevelChangeEvent : BaseEvent
    {
        public int Level;
        public float Progress;
        public float Threshold;
    }
}
