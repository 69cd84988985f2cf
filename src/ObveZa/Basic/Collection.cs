// Own code of the in-house framework (ObveZa.Basic.Collection): the collection helpers that JsonOperation calls.
using System.Collections.Generic;

namespace ObveZa.Basic {
	/// <summary>
	/// Collection helpers.
	/// </summary>
	public static class Collection {
		/// <summary>
		/// Adds the pairs of keyValue (key, value, key, value, ...) to dictionary, creating it when
		/// it is null; a key already there takes the new value. A last key without a value is left
		/// out. Returns the dictionary.
		/// </summary>
		public static Dictionary<string, string> CollectionToDictionary(ref Dictionary<string, string> dictionary, string[] keyValue) {
			if(dictionary == null) { dictionary = new Dictionary<string, string>(); }
			for(int i = 0; i + 1 < keyValue.Length; i += 2) {
				dictionary[keyValue[i]] = keyValue[i + 1];
			}
			return dictionary;
		}

		/// <summary>
		/// True when the array is null or has no element.
		/// </summary>
		public static bool IsNullOrEmpty<T>(this T[] array) {
			return array == null || array.Length == 0;
		}

		/// <summary>
		/// True when the list is null or has no element.
		/// </summary>
		public static bool IsNullOrEmpty<T>(this List<T> list) {
			return list == null || list.Count == 0;
		}
	}
}
