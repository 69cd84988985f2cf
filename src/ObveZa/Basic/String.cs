// Own code of the in-house framework (ObveZa.Basic.String): the string helpers that JsonOperation and the singletons call.
namespace ObveZa.Basic {
	/// <summary>
	/// String helpers.
	/// </summary>
	public static class String {
		/// <summary>
		/// The first length characters of text, or all of it when it is shorter.
		/// </summary>
		public static string SubstringLeft(string text, int length) {
			if(text.Length <= length) { return text; }
			return text.Substring(0, length);
		}

		/// <summary>
		/// The last length characters of text, or all of it when it is shorter.
		/// </summary>
		public static string SubstringRight(string text, int length) {
			if(text.Length <= length) { return text; }
			return text.Substring(text.Length - length);
		}

		/// <summary>
		/// Joins the values' texts in order; a null value adds nothing.
		/// </summary>
		public static string Append(params object[] values) {
			return string.Concat(values);
		}
	}
}
