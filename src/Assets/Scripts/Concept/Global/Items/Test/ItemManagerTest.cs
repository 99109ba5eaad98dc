/*
 * Loads a dedicated test scene and checks the item manager taken from its context. HealthPacks
 * must come back with the name, text, models and prices configured in that scene. AmmoBag must
 * come back null, which exercises the no-match path.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.TestTools;
using NUnit.Framework;
using Brarorix.Injectro.Test.Integration;
using Brarorix.Concept.Global.LoadScene;

namespace Brarorix.Concept.Global.Items.Test
{
	public class ItemManagerTest : BaseLoadSceneForTest
	{
		protected override string SceneName
		{
			get { return "ItemManagerTestScene"; }
		}

		[UnityTest]
		public IEnumerator GetItemConfig_works_properly()
		{
			// The scene has to finish loading before the context can provide the bean.
			yield return LoadScene();
			IItemManager itemManager = context.GetBean<IItemManager>();

			ItemConfig testConfig = itemManager.GetItemConfig(Goods.GoodsType.HealthPacks);
			Assert.That(testConfig.Name, Is.EqualTo("Awesome Item"));
			Assert.That(testConfig.Description, Is.EqualTo("Absolute\nawesomeness"));
			Assert.That(testConfig.ShopModel.GetComponent<Animator>(), Is.Not.Null);
			Assert.That(testConfig.PlayModel.name, Is.EqualTo("AwesomeSphere"));
			Assert.That(testConfig.GemPrice, Is.EqualTo(999999));
			Assert.That(testConfig.GoldPrice, Is.EqualTo(1000000));
			// The scene's entry leaves Icon unassigned, so the copy carries null.
			Assert.That(testConfig.Icon, Is.Null);
			testConfig = itemManager.GetItemConfig(Goods.GoodsType.AmmoBag);
			// The scene's database has no AmmoBag entry, so the lookup falls through to null.
			Assert.That(testConfig, Is.Null);

			yield return null;
		}
	}
}
