/*
 * A list is made on the first Add of its key and is never removed. So Keys and Count cover keys,
 * not values.
 */
using System.Collections.Generic;
using System.Linq;

namespace Brarorix.Injectro.Core {
	/// <summary>
	/// A dictionary of lists: every value added under a key is kept, in the order it was added.
	/// </summary>
	public class MultiMap<TKey, TValue> {
		private readonly Dictionary<TKey, List<TValue>> map = new Dictionary<TKey, List<TValue>> ();

		public ICollection<TKey> Keys {
			get {
				return map.Keys;
			}
		}

		public int Count {
			get {
				return map.Count;
			}
		}

		public void Add (TKey key, TValue value) {
			List<TValue> values;
			if (!map.TryGetValue (key, out values)) {
				values = new List<TValue> ();
				map.Add (key, values);
			}
			values.Add (value);
		}

		public bool ContainsKey (TKey key) {
			return map.ContainsKey (key);
		}

		public bool TryGetValue (TKey key, out TValue value) {
			List<TValue> values;
			// Only the first value added is returned: after Add(k, a) and then Add(k, b), the
			// result is a.
			if (map.TryGetValue (key, out values) && values.Count > 0) {
				value = values [0];
				return true;
			}
			value = default (TValue);
			return false;
		}

		public int ValuesCount (TKey key) {
			List<TValue> values;
			return map.TryGetValue (key, out values) ? values.Count : 0;
		}

		public IEnumerable<TValue> ValuesByKey (TKey key) {
			List<TValue> values;
			// It returns a copy, so callers cannot change the stored list. An unknown key gives an
			// empty array, not null.
			return map.TryGetValue (key, out values) ? values.ToArray () : new TValue[0];
		}

		public ICollection<T> ValuesByKey<T> (TKey key) {
			// Cast throws when a stored value is not a T. The result is a new list.
			return ValuesByKey (key).Cast<T> ().ToList ();
		}
	}
}
