/*
 * Test bean whose PreReturned and PostResolved hooks just forward to the injected IHookProcessor,
 * which lets tests count calls on a substitute.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Injectro.Test.Integration.Hooks
{
	[PostResolveDependency(typeof(IHookProcessor))]
	public class HooksBean : MonoBehaviour, IPreReturned, IPostResolved, IHooksBean
	{
		[Inject]
		private IHookProcessor processor;

		public void PreReturned()
		{
			processor.PreReturned();
		}

		public void PostResolved()
		{
			processor.PostResolved();
		}
	}
}
