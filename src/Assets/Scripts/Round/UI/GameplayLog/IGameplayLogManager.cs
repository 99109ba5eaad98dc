/*
 * Declares gameplay log kinds, damage sizes at 0 to 2 and money loot at 100, and a bean showing a
 * string or int message at a world position.
 */
using UnityEngine;

using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Round.GameplayLog
{
    public enum GameplayLogType
    {
        SmollDamageLog = 0,
        MiddleDamageLog = 1,
        BigDamageLog = 2,
        MoneyLootLog = 100,
    }

    public interface IGameplayLogManager : IBean
    {
        void ShowLogMassage(GameplayLogType type, string message, Vector3 worldPos);
        void ShowLogMassage(GameplayLogType type, int message, Vector3 worldPos);
    }
}
