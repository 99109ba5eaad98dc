/*
 * Play-mode test for the reward controller. It substitutes the item and weapon managers, loads a
 * test scene, and displays four rewards: money, crystals, a bought weapon and grenades. It checks
 * that item configs are requested only for item goods and that the weapon lookup receives the
 * count 3. It also checks that the scene's view substitute gets exactly four DisplayReward calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.TestTools;
using Brarorix.Injectro.Test.Integration;
using NSubstitute;
using NUnit.Framework;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Items;
using Brarorix.Concept.Global.Weapons;

namespace Brarorix.Concept.Menu.Reward.Test{
	public class RewardUIControllerTest : BaseLoadSceneForTest
	{
		protected override string SceneName {
			get {
				return "RewardUIControllerTestScene";
			}
		}

		[UnityTest]
		public IEnumerator Try_Draw_Rewards() {
			//Given
			var itemManager = TestUtils.Mock<IItemManager>();
			var weaponManager = TestUtils.Mock<IWeaponManager>();
			// The stub returns a non-null WeaponConfig, so reading NameKey and Sprite in the
			// controller does not fail.
			weaponManager.GetWeaponWithMaxUpgrades(Arg.Any<int>())
				.Returns(new WeaponConfig(), new WeaponConfig[]{});
			
			yield return LoadScene();

			//When
			var controller = context.GetBean<IRewardUIController>();
			var view = context.GetBean<IRewardView>();
			
			Dictionary<GoodsType, int> rewards = new Dictionary<GoodsType, int>();
			rewards.Add(GoodsType.Money, 1);
			rewards.Add(GoodsType.Crystalls, 2);
			rewards.Add(GoodsType.BoughtWeapons, 3);

			foreach (var reward in rewards)
			{
				controller.DisplayReward(reward.Key, reward.Value);
			}

			// Three dictionary rewards plus this one make the four calls expected below.
			controller.DisplayReward(GoodsType.Grenades, 5);

			itemManager.Received().GetItemConfig(GoodsType.Money);
			itemManager.Received().GetItemConfig(GoodsType.Crystalls);
			itemManager.DidNotReceive().GetItemConfig(GoodsType.BoughtWeapons);
			weaponManager.Received().GetWeaponWithMaxUpgrades(3);
			view.Received(4).DisplayReward(Arg.Any<UnityEngine.Sprite>(),Arg.Any<string>());
		}
	}
}
