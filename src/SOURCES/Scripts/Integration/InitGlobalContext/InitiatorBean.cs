/*
 * Test bean marked [Singleton] with two injected private fields; its PostResolved logs
 * ReadyToWork, which is true whenever GlobalContext.Instance is non-null.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Injectro.Test.Integration.InitGlobalContext
{
	[PostResolveDependency()]
	[Singleton]
	public class InitiatorBean : MonoBehaviour, IInitiatorBean, IPostResolved
	{
		[Inject]
		private IInitableGlobalBean initableGlobalBean;
		[Inject]
		private IInitiatorLocalBean initiatorLocalBean;

		public bool ReadyToWork()
		{
			return GlobalContext.Instance != null;
		}

		public void PostResolved()
		{
			Debug.Log("InitiatorBean is ready: " + ReadyToWork());
		}
	}
}
