/*
 * Subclass of InkoveOrderBeanBase that adds no members of its own.
 */
namespace Brarorix.Injectro.Test
{
	public class InkoveOrderBean : InkoveOrderBeanBase
	{
	}
}
