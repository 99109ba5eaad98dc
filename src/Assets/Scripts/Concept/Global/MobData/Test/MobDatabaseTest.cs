/*
 * Play-mode test that loads a scene holding a MobDataTestHelper. It checks that the referenced
 * MobDatabase returns stats for every registered mob name and the values configured for BaseEnemy.
 */
using System.Collections;
using Brarorix.Injectro.Test.Integration;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.TestTools;
using NUnit.Framework;

namespace Brarorix.Concept.Global.MobsData.Test
{
    public class MobDatabaseTest : BaseLoadSceneForTest
    {
        protected override string SceneName
        {
            get { return "MobsDataTestScene"; }
        }

        [UnityTest]
        public IEnumerator GetMobStats_works_properly()
        {
            yield return LoadScene();

            MobDatabase data = Object.FindObjectOfType<MobDataTestHelper>().databse;

            // OnEnable adds a default entry for any name missing from the asset, so each lookup
            // here should find a key.
            for (int i = 0; i < SelectiveStringTagsContainer.MobNames.Length; i++)
            {
                Assert.That(data.GetMobStats(SelectiveStringTagsContainer.MobNames[i]), Is.Not.Null);
            }

            MobStats testStats = data.GetMobStats("BaseEnemy");
            Assert.That(testStats.ModelPrefab, Is.Not.Null);
            Assert.That(testStats.ModelPrefab.GetComponent<Animator>(), Is.Not.Null);
            // These expected numbers come from the BaseEnemy entry in the test scene's database
            // asset.
            Assert.That(testStats.MaxHealth, Is.EqualTo(555));
            Assert.That(testStats.MovementSpeed, Is.EqualTo(444));
            Assert.That(testStats.AttackSpeed, Is.EqualTo(333));
            Assert.That(testStats.AttackDamage, Is.EqualTo(222));
            Assert.That(testStats.Reward, Is.EqualTo(111));


            yield return null;
        }
    }   
}
