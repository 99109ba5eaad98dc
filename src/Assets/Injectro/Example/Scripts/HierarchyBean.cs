/*
 * Test bean with two injected fields; DoWork returns a fixed string that the prototype tests
 * check.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Injectro.Test
{
	public class HierarchyBean : MonoBehaviour, IHierarchyBean
	{
		[Inject]
		public IProtoOne ProtoOne;
		[Inject]
		public ITestBean TestBean;

		public string DoWork()
		{
			return "HierarchyBean.DoWork";
		}
	}
}
