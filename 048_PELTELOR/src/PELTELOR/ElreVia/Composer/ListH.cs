/*
 * Create copies any sequence into a new List. ToStr writes the items comma-separated inside
 * brackets: [ 1, 2 ] for two items, or [  ] when the sequence is empty.
 */
using System.Collections.Generic;
using System.Text;

namespace PELTELOR.ElreVia.Composer
{
	internal static class ListH
	{
		public static List<T> Create<T> (this IEnumerable<T> e) { return new List<T> (e);  }

		public static string ToStr<T> (IEnumerable<T> ts) {
			StringBuilder sb = new StringBuilder ();
			sb.Append ("[ ");
			// b marks the first item, so no separator is written before it.
			bool b = true;
			foreach (T t in ts) {
				if (b)
					b = false;
				else
					sb.Append (", ");
				sb.Append (t.ToString());
			}
			sb.Append (" ]");
			return sb.ToString();
		}

	}

}
