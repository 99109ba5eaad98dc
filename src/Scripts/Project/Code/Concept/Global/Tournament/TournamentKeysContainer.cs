/*
 * Constant string keys for player tournament info and the last tournament play time, plus two keys
 * named FakeThousandTop and FakeTenTop.
 */
namespace Brarorix.Concept.Global
{
    public static class TournamentKeysContainer
    {
        public const string PlayerTournamentInfoKey = "PlayerTournamentInfoKey";
        
        public const string LastTournamentPlayTimeKey = "LastTournamentPlayTimeKey";

        public const string FakeThousandTopKey = "FakeThousandTopKey";
        public const string FakeTenTopKey = "FakeTenTopKey";
    }
}
