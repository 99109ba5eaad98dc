/*
 * Round outcome. None is 0, so it is the default, before Win or Lose.
 */
namespace Brarorix.Concept.Global.InfoStash
{
    public enum RoundStatus
    {
        None = 0,
        Win = 10,
        Lose = 20
    }
}
