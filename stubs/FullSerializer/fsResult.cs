// Stand-in for FullSerializer's fsResult (the library is not on these machines; src vendors only three of its files):
// the outcome of a serialization call. The game never reads it, so it carries nothing.
namespace FullSerializer
{
    public struct fsResult
    {
    }
}
