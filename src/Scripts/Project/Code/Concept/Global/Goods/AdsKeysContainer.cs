/*
 * Holds the constant key string IsAdsFree, the same as its field name.
 */
namespace Brarorix.Concept.Global
{
    public static class AdsKeysContainer
    {
        public const string IsAdsFree = "IsAdsFree";
    }
}
