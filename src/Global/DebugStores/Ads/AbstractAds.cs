/*
 * Counts ad failures; IsFailed turns true once InceaseFailCount has run MaxFail times, three,
 * since the last ResetFailCount.
 */
namespace Brarorix.Concept.Global.Ads
{
    internal class AbstractAds
    {
        public const int MaxFail = 3;
        private int failCount;

        protected void InceaseFailCount()
        {
            failCount++;
        }

        protected void ResetFailCount()
        {
            failCount = 0;
        }

        public bool IsFailed()
        {
            return failCount >= MaxFail;
        }
    }
}
