/*
 * Mission line kinds with explicit values 0 to 4.
 */
namespace Brarorix.Concept.Menu.Missions
{
    public enum MissionsLineType
    {
        Main = 000,
        Tournament = 001,
        Challenge = 002,
        Support = 003,
        Boss = 004
    }
}
