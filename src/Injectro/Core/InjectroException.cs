/*
 * These are the exceptions of the injection container. NoSuchBeanException narrows
 * InjectroException for the case its name gives.
 */
using System;

namespace Brarorix.Injectro.Core {
	public class InjectroException : Exception {
		public InjectroException (string message) : base (message) {
		}
	}

	public class NoSuchBeanException : InjectroException {
		public NoSuchBeanException (string message) : base (message) {
		}
	}
}
