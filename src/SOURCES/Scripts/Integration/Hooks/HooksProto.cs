/*
 * Subclass of HooksBean that also implements IHooksProto and adds no members.
 */
namespace Brarorix.Injectro.Test.Integration.Hooks
{
	public class HooksProto : HooksBean, IHooksProto
	{
	}
}
