/*
 * Event payload raised when the auto-attack option changes, carrying its new state.
 */
using Brarorix.Concept.Common;

namespace Brarorix.Concept.Menu.Options
{
	public class OptionsChengedEvent : BaseEvent
	{
		public bool IsAutoAttack;
	}
}
