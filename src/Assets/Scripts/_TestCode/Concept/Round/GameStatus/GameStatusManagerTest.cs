/*
 * Play-mode test that loads a scene and checks that the game status manager's kill and headshot
 * counters start at zero and that three calls of each raise them to three.
 */
using System.Collections;
using Brarorix.Injectro.Test.Integration;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Round.GameStatus.Test
{
    public class GameStatusManagerTest : BaseLoadSceneForTest
    {
        protected override string SceneName => "GameStatusManagerTestScene";
        [UnityTest]
        public IEnumerator GameStatusManager_KillCount_And_HeadshotCount_Works()
        {
            yield return LoadScene();
            
            var gameStatusManager = context.GetBean<IGameStatusManager>();
            
            Assert.AreEqual(gameStatusManager.GetHeadshotCount(),0);
            Assert.AreEqual(gameStatusManager.GetKillCount(),0);
            
            
            // Distinct enemy names make no difference; each call adds one.
            gameStatusManager.EnemyKilled("TestEnemy1");
            gameStatusManager.EnemyKilled("TestEnemy2");
            gameStatusManager.EnemyKilled("TestEnemy3");

            Assert.AreEqual(gameStatusManager.GetKillCount(), 3);

            gameStatusManager.HeadshotPerformed("TestEnemy1");
            gameStatusManager.HeadshotPerformed("TestEnemy2");
            gameStatusManager.HeadshotPerformed("TestEnemy3");
            
            Assert.AreEqual(gameStatusManager.GetHeadshotCount(),3);
        }
    }
}
