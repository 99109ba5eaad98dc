/*
 * Test bean marked [Singleton] whose PostResolved hook only logs a message when it is called.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Injectro.Test.Integration.InitGlobalContext
{
	[PostResolveDependency()]
	[Singleton]
	public class InitableGlobalBean : MonoBehaviour, IInitableGlobalBean, IPostResolved
	{
		public void PostResolved()
		{
			Debug.Log("InitableGlobalBean resolved");
		}
	}
}
