using System;
using System.Text;
using JalmeTro.Testing;

namespace JalmeTro.Web {
	/// <summary>
	/// A static class that provides XML processing (as opposed to parsing) functions.
	/// </summary>
	sealed public class XML {
		private XML() { // static class
		}

		public static string Escape(string @string) {
			if (@string == null)
				return @string;

			// compute required space

			int sbReqSize = @string.Length;

			// First pass only counts the extra characters each escape adds, e.g. "a<b" needs 3 + 3
			// = 6 chars for "a&lt;b".
			for (int i = 0; i < @string.Length; i++) {
				char c = @string[i];

				switch (c) {
					case '<':
					case '>':
						// Each increment is the entity length minus the one character it replaces:
						// "&lt;" is 4, so 3 more.
						sbReqSize += 3;		// adds instead of multiplies to save space
						break;
					case '\'':
					case '\"':
						sbReqSize += 4;
						break;
					case '&':
						sbReqSize += 3;
						break;
					default:
						break;
				}
			}

			// don't touch @string if unnecessary

			if (sbReqSize == @string.Length)
				return @string;

			// O.K., build a valid string

			StringBuilder sb = new StringBuilder( sbReqSize );

			Escape(sb, @string);

			return sb.ToString();
		}


		[TestCase(3)]
		static void TestEscape() {
			// Null passes through unchanged rather than becoming an empty string.
			Test.Eq(Escape(null), null);
			Test.Eq("a&lt;b&gt;c&apos;d&quot;e&amp;f", Escape("a<b>c'd\"e&f"));

			// iff nothing to escape, return @string

			string s = "abcdef";
			Test.OK(Object.ReferenceEquals(s, Escape(s)));
		}

		/// <summary>
		/// Escape the given string as per the rules for XML string literals.
		/// The escaped form of the string is appended to the given StringBuilder.
		/// This method is more efficient when performing many escapes as no new
		/// StringBuilder instance need be created!
		/// </summary>
		public static void Escape(StringBuilder sb, string @string) {
			// A null input appends nothing, so the builder is left as it was.
			if (@string == null)
				return;

			for (int i = 0; i < @string.Length; i++) {
				char c = @string[i];

				switch (c) {
					case '<':
						sb.Append("&lt;");
						break;
					case '>':
						sb.Append("&gt;");
						break;
					case '\'':
						sb.Append("&apos;");
						break;
					case '\"':
						sb.Append("&quot;");
						break;
					case '&':
						sb.Append("&amp;");
						break;
					default:
						sb.Append(@string[i]);
						break;
				} /* switch */
			} /* for */
		} /* Escape */

		[TestCase(2)]
		static void TestEscapeStringBuilder() {
			StringBuilder sb = new StringBuilder();

			Escape(sb, null);
			Test.Eq(sb.ToString(), "");

			sb = new StringBuilder();
			
			Escape(sb, "a<b>c'd\"e&f");
			Test.Eq("a&lt;b&gt;c&apos;d&quot;e&amp;f", sb.ToString());
		} /* TestEscapeStringBuilder */
	} /* XML */
} /* JalmeTro.Web */
