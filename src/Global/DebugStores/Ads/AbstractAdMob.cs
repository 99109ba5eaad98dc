/*
 * On top of the fail counter, adds a content rating enum and a static rating setting shared by
 * every instance of any AbstractAdMob subclass.
 */
namespace Brarorix.Concept.Global.Ads
{
    internal class AbstractAdMob : AbstractAds
    {
        public enum MaxAdContentRating
        {
            None = 0,
            G,
            PG,
            T,
            MA
        }

        const string MaxAdContentRatingName = "max_ad_content_rating";

        static MaxAdContentRating maxAdContentRating;

        public static void SetMaxAdContentRating(MaxAdContentRating value)
        {
            maxAdContentRating = value;
        }
    }
}
