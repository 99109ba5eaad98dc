/*
 * Empty subclass of InkoveOrderBeanBase that carries its own PostResolveDependency attribute with
 * no arguments.
 */
using Brarorix.Injectro.Core;

namespace Brarorix.Injectro.Test
{
	[PostResolveDependency()]
	public class InkoveOrderBean2 : InkoveOrderBeanBase
	{
	}
}
