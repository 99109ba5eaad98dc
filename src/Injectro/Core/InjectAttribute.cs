using System;

namespace Brarorix.Injectro.Core {
	/// <summary>
	/// The context fills this field with the bean of its type; an array, ICollection or IList field gets every matching bean.
	/// </summary>
	[AttributeUsage (AttributeTargets.Field)]
	public class InjectAttribute : Attribute {
	}
}
