/*
 * Loads a test scene with mocked pool and player managers, then drives the area manager through
 * three steps. It sets the sphere area, updates a route point and swaps the wall type. After each
 * step it finds the pooled clone in the scene and checks it.
 */
using System.Collections;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Round.Player;
using Brarorix.Injectro.Test.Integration;
using NSubstitute;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Round.AvaliableArea.Test
{
	public class AvaliableAreaManagerTest : BaseLoadSceneForTest
	{
		protected override string SceneName => "AvaliableAreaManagerTestScene";

		[UnityTest]
		public IEnumerator AvaliableAreaManagerTestWithEnumeratorPasses()
		{
			// The pool mock clones whatever prefab it receives with Object.Instantiate, so the
			// lookups below search for Unity's "(Clone)" names.
			IPoolManager poolManager = TestUtils.Mock<IPoolManager>();
			poolManager
				.GetFromPool(Arg.Any<GameObject>())
				.Returns(info => Object.Instantiate(info[0] as GameObject));

			IPlayerManager playerManager = TestUtils.Mock<IPlayerManager>();
			// With the player at the origin, the per-frame near-wall check has a fixed position to
			// measure against.
			playerManager.GetCurrentPlayerPosition().Returns(Vector3.zero);
			
			yield return LoadScene();

			var avaliableAreaManager = context.GetBean<IAvaliableAreaManager>();
			avaliableAreaManager.SetSphereArea(Vector3.one, 10f);
			
			var wall = GameObject.Find("InvisibleWallMeshEmpty(Clone)");
			
			Assert.IsNotNull(wall);
			
			// SetSphereArea scales the wall to radius plus AdditionalRadius on every axis: 10 +
			// 1000 = 1010.
			Assert.AreEqual(Vector3.one * 1010, wall.transform.localScale);
			
			avaliableAreaManager.RoutePointUpdated(Vector3.zero, Vector3.one);
			
			var mark = GameObject.Find("NextPointMarker(Clone)");
			
			Assert.IsNotNull(mark);
			// RoutePointUpdated places the marker at the next point, here (1,1,1).
			Assert.AreEqual(Vector3.one, mark.transform.position);
			
			avaliableAreaManager.SwapSphereAreaType(InvisibleWallType.Dark);
			
			wall = GameObject.Find("InvisibleWallMeshDark(Clone)");
			Assert.IsNotNull(wall);
		}
	}
}
