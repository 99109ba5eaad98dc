using System;

namespace Brarorix.Injectro.Core {
	/// <summary>
	/// A scene's root object holding a component of this class is scanned by the context: its beans become singletons.
	/// </summary>
	[AttributeUsage (AttributeTargets.Class)]
	public class SingletonAttribute : Attribute {
	}
}
