/*
 * Tests that count hook calls on the "HooksTestScene" scene. Each test registers an NSubstitute
 * IHookProcessor with Mocks before LoadScene, so it is already registered when the scene's beans
 * are resolved, and then verifies calls with Received.
 */
using System.Collections;
using Brarorix.Injectro.Core;
using Brarorix.Injectro.Test.Integration.Hooks;
using NSubstitute;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.Injectro.Test.Integration.Hook
{
	public class ResolveReturnHooksTest : BaseLoadSceneForTest
	{

		protected override string SceneName {
			get { return "HooksTestScene"; }
		}

		[UnityTest]
		public IEnumerator PostResolved_by_singleton_bean()
		{
			var processor = Substitute.For<IHookProcessor>();
			Mocks.Add<IHookProcessor>(processor);
			yield return LoadScene();
			processor.Received(1).PostResolved();
			yield return null;
		}

		[UnityTest]
		public IEnumerator PostResolved_and_PreReturned_by_prototype_bean()
		{
			var processor = Substitute.For<IHookProcessor>();
			Mocks.Add<IHookProcessor>(processor);
			yield return LoadScene();
			var hooksProto = context.CreatePrototype<HooksProto>((Transform)null, (GameObject)null);
			context.ReturnBean(hooksProto);
			// There are two PostResolved calls: the scene singleton's, as the first test shows,
			// and the new HooksProto's; ReturnBean accounts for the single PreReturned.
			processor.Received(2).PostResolved();
			processor.Received(1).PreReturned();
			yield return null;
		}
	}
}
