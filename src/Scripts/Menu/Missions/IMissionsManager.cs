/*
 * Missions bean: lists available lines, checks a round by id, gives the challenge cooldown, maps a
 * line id to its MissionsLineType, says whether replay reward is reduced for a type, and returns
 * support-line round, reward and power through out parameters.
 */
using Brarorix.Injectro.Core;
using System.Collections.Generic;

namespace Brarorix.Concept.Menu.Missions
{
    public interface IMissionsManager : IBean
    {
        List<MissionsLine> GetAvaibleMissionsLines();

        bool IsRoundPassed(int id);

        int ChallengeRemainingCooldown();

        MissionsLineType GetLineTypeByLineID(int lineID);

        bool IsNeedReduceRewardOnReplay(MissionsLineType lineType);

        void GetCurrentSupportLineInfo(out int roundIndex, out float reward, out float power);
    }
}
