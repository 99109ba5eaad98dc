/*
 * Test bean with two injected fields; DoWork returns a fixed string that the global-context tests
 * assert on.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Injectro.Test
{
	public class GlobalPrototypeBean : MonoBehaviour, IGlobalPrototypeBean
	{
		[Inject]
		public IGlobalBean2 globalBean2;
		[Inject]
		public InjectroContext context;

		public string DoWork()
		{
			return "GlobalPrototypeBean.DoWork";
		}
	}
}
