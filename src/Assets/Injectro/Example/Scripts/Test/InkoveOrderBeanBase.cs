/*
 * Test bean that checks hook order: PostResolved sets postResolveInvoke to 1 and throws if the
 * injected attrBeanInject is still null, Start throws unless that flag is 1, and PreReturned
 * resets it to 0.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Injectro.Test
{

	[PostResolveDependency(typeof(ITestBeanTwo))]
	public class InkoveOrderBeanBase : MonoBehaviour, IPostResolved, IPreReturned
	{
		[Inject]
		public ITestBeanTwo attrBeanInject;

		[Inject]
		private ITestBeanTwo privateAttrBeanInject;
		/// <summary>
		/// Exposes the private injected field so tests can check that private [Inject] fields are
		/// filled too.
		/// </summary>
		public ITestBeanTwo PrivateAttrBeanInject {
			get { return privateAttrBeanInject; }
		}

		public int postResolveInvoke = 0;
		public int startInvoke = 0;

		public void PostResolved()
		{
			postResolveInvoke = 1;
			if (attrBeanInject == null)
			{
				throw new Utils.InjectroTestException("[Inject] value should be set already, but not. FAILED");
			}
		}

		private void Start()
		{
			startInvoke = 1;
			if (postResolveInvoke != 1)
			{
				throw new Utils.InjectroTestException("PostResolved() should be called before Start(), but not. FAILED");
			}
		}

		public void PreReturned()
		{
			postResolveInvoke = 0;
		}
	}
}
