/*
 * Where an item can be used. NotUsable is 0, so it is the default.
 */
namespace Brarorix.Concept.Global.Items
{
    public enum ItemUsageType
    {
        NotUsable = 0,
        UseInGame = 100,
        UseInMenu = 200,
    }
}
