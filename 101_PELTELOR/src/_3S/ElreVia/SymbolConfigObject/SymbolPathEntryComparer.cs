/*
 * Orders symbol path entries by name, ignoring case under the invariant culture, through both the
 * generic and the non-generic comparer interfaces.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace PELTELOR.ElreVia.SymbolConfigObject {
	class SymbolPathEntryComparer: IComparer, IComparer<SymbolPathEntry>
	{
		public SymbolPathEntryComparer() { }

		/// <summary>
		/// Compares the names one character at a time in lower case and returns the difference of
		/// the first unequal pair; "abc" against "ABD" gives 'c' minus 'd', which is -1. A prefix
		/// sorts before the longer name, and a null name counts as equal.
		/// </summary>
		private int MyCompare(object a, object b)
		{
			string sa = a as String;
			string sb = b as String;

			if ((sa != null) && (sb != null))
			{
				char[] v = sb.ToCharArray();
				int j = 0;

				foreach (char c in sa.ToLower(CultureInfo.InvariantCulture))
				{
					if (j >= v.Length)
						return 1;

					if (c != Char.ToLower(v[j], CultureInfo.InvariantCulture))
						return c - Char.ToLower(v[j], CultureInfo.InvariantCulture);
					j++;
				}

				if (j == v.Length)
					return 0;

				return -1;
			}

			return 0;
		}

		#region IComparer Members

		public int Compare(object x, object y)
		{
			SymbolPathEntry sx = x as SymbolPathEntry;
			SymbolPathEntry sy = y as SymbolPathEntry;
			return Compare(sx, sy);
		}

		public int Compare(SymbolPathEntry entryX, SymbolPathEntry entryY)
		{
			// Both arguments must be SymbolPathEntry objects; otherwise this throws
			// InvalidOperationException.
			if (entryX == null || entryY == null)
				throw(new InvalidOperationException("Cannot compare objects that are not of type SymbolPathEntry"));
		
			return MyCompare(entryX.Name, entryY.Name);
		}

		#endregion

	}
}
