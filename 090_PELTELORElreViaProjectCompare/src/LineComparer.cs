/*
 * Decides whether two text lines are equal for the diff and hashes them to match. Both Equals and
 * GetHashCode go through Normalize, so lines that compare equal always hash alike. With the
 * whitespace flag, lines that differ only in leading, trailing or repeated whitespace are equal,
 * and a null or non-string item counts as an empty line. The comment and property flags are
 * accepted but have no effect here.
 */
using System.Text.RegularExpressions;

namespace PELTELOR.ElreVia.ProjectCompare
{
	/// <summary>Compares lines of text, ignoring whitespace when asked (then runs of it count as one space).</summary>
	internal class LineComparer : IDiffComparer
	{
		internal static readonly LineComparer Singleton = new LineComparer();

		private static readonly Regex WHITESPACE = new Regex(@"\s+");

		private static string Normalize(string stLine, bool bIgnoreWhitespace)
		{
			stLine = stLine ?? string.Empty;
			// The line is trimmed first and then each whitespace run becomes one space, e.g. "  a
			// \t b " becomes "a b"; without the flag the text is compared exactly.
			return bIgnoreWhitespace ? WHITESPACE.Replace(stLine.Trim(), " ") : stLine;
		}

		internal static bool LineEquals(string stLeft, string stRight, bool bIgnoreWhitespace)
		{
			return Normalize(stLeft, bIgnoreWhitespace) == Normalize(stRight, bIgnoreWhitespace);
		}

		public bool Equals(object leftItem, object rightItem, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
		{
			return LineEquals(leftItem as string, rightItem as string, bIgnoreWhitespace);
		}

		public int GetHashCode(object item, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
		{
			return Normalize(item as string, bIgnoreWhitespace).GetHashCode();
		}
	}
}
