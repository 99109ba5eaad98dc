/*
 * One second is 10,000,000 ticks of 100 ns, as in TimeSpan. An int product overflows past 214
 * seconds.
 */
namespace Brarorix.Concept.Common.Utils
{

    public static class Constants
    {
        public const int SecondsToTicks = 10000000;
    }

}
