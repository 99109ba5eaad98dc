/*
 * Stores round details as Get/Set pairs: round and line IDs, line type, status, reward, task and
 * description text, power, and weapon overrides.
 */
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.IAPManager;
using Brarorix.Concept.Global.Sound;
using Brarorix.Concept.Menu.Missions;
using Brarorix.Concept.Menu.Result;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global.InfoStash
{
    public interface IInfoStashManager: IBean
    {
        int GetRoundID();

        void SetRoundID(int id);

        int GetLineID();

        /// <summary>
        /// The parameter is named index although the pair is GetLineID and SetLineID.
        /// </summary>
        void SetLineID(int index);

        MissionsLineType GetLineType();

        void SetLineType(MissionsLineType type);

        RoundStatus GetRoundStatus();

        void SetRoundStatus(RoundStatus status);

        MissionReward GetRewardForRound();

        void SetRewardForRound(MissionReward reward);

        string GetRoundTask();

        void SetRoundTask(string task);

        string GetRoundDescription();

        void SetRoundDescription(string description);

        /// <summary>
        /// Round power is a float, unlike the int IDs.
        /// </summary>
        float GetRoundPower();

        void SetRoundPower(float value);

        OverridedWeaponInfo[] GetOverridedWeaponsInfo();

        /// <summary>
        /// Weapon overrides are set as one whole array, not per weapon.
        /// </summary>
        void SetOverridedWeaponsInfo(OverridedWeaponInfo[] info);
    }
}
