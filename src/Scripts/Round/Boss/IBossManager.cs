/*
 * Boss bean that also transmits hits and raises BossHPChangedEvent: spawns a BaseBoss at a pose,
 * moves it along a Transform route, starts actions by id with an optional count, handles the
 * player losing and reports the boss position.
 */
using Brarorix.Concept.Common;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Boss
{
    public interface IBossManager : IBean, IHitTransmitter, IEventController<BossHPChangedEvent>
    {
        void SpawnBoss(BaseBoss boss, Vector3 position, Quaternion rotation);

        void MoveOnRoute(Transform[] route);

        void StartActionByID(int id);

        void StartActionByID(int id, int count);

        void PlayerLose();

        Vector3 GetBossPosition();
    }
}
