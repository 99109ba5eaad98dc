using System;
using System.Collections.Generic;
using NSubstitute;

namespace Brarorix.Injectro.Core {
	/// <summary>
	/// The mocks that a test context resolves: the registered ones first, else one NSubstitute mock made per type.
	/// </summary>
	public static class Mocks {
		/// <summary>
		/// Not readonly, because ClearMocks replaces the whole map.
		/// </summary>
		private static MultiMap<Type, IBean> registeredMocks = new MultiMap<Type, IBean> ();
		private static readonly IDictionary<Type, IBean> createdMocks = new Dictionary<Type, IBean> ();

		public static void Add<T> (T mock) where T : IBean {
			registeredMocks.Add (typeof (T), mock);
		}

		public static void ClearMocks () {
			registeredMocks = new MultiMap<Type, IBean> ();
			createdMocks.Clear ();
		}

		public static IBean GetMock (Type type) {
			IBean mock;
			// A registered mock wins over a made one; of several registered for a type, only the
			// first is returned.
			if (registeredMocks.TryGetValue (type, out mock) || createdMocks.TryGetValue (type, out mock)) {
				return mock;
			}
			// The made mock is cached, so every lookup of this type gets the same substitute until
			// ClearMocks.
			mock = (IBean) Substitute.For (new [] { type }, new object [0]);
			createdMocks.Add (type, mock);
			return mock;
		}

		public static ICollection<T> GetMocksByKey<T> (Type type) {
			return registeredMocks.ValuesByKey<T> (type);
		}
	}
}
