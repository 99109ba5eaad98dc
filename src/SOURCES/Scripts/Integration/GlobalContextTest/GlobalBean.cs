/*
 * A test bean: DoWork returns fixed text, and its IGlobalBean2 field is filled by injection.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Injectro.Test.Integration.GlobalContextTest
{
	public class GlobalBean : MonoBehaviour, IGlobalBean
	{
		[Inject]
		public IGlobalBean2 globalBean2;

		public string DoWork()
		{
			return "GlobalBean.DoWork";
		}
	}
}
