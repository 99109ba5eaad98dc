using System;
using System.Collections.Generic;

namespace Brarorix.Injectro.Core {
	/// <summary>
	/// The bean's PostResolved runs after the PostResolved of the beans of these types.
	/// </summary>
	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public class PostResolveDependencyAttribute : Attribute {
		private readonly Type[] dependencies;

		/// <summary>
		/// AllowMultiple lets a class carry several of these; with no types given, Dependencies is
		/// an empty array.
		/// </summary>
		public PostResolveDependencyAttribute (params Type[] dependencies) {
			this.dependencies = dependencies;
		}

		public IEnumerable<Type> Dependencies {
			get {
				return dependencies;
			}
		}
	}
}
