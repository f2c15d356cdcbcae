/*
 * Sorts DPath values component by component, lexicographically. Array index components sort before
 * named ones, indices compare numerically, and names compare case-insensitively.
 */
namespace PELTELOR.ElreVia.Composer
{
	using System;
	using System.Collections.Generic;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Utilities;

	internal class PathComparer : IComparer<DPath>
	{
		#region IComparer<DPath> Members

		/// <summary>
		/// Path comparison rests entirely on CmpComponent applied across the two component lists.
		/// </summary>
		public int Compare(DPath x, DPath y)
		{
			return LexComparer<string>.Cmp(CmpComponent, x.Components, y.Components);
		}

		#endregion

		public static int CmpComponent(string stC1, string stC2)
		{
			// The indices are compared numerically, one position at a time. For example, "[2,10]"
			// against "[2,9]" compares 2 with 2, then 10 with 9, and returns a positive value,
			// whereas a plain string comparison would order them the other way. Index lists of
			// different lengths throw ArgumentException.
			if (stC1.StartsWith("[") && stC2.StartsWith("[")) 
			{
				List<int> ssInds1 = ParseArrayIndexExpression(stC1);
				List<int> ssInds2 = ParseArrayIndexExpression(stC2);
				if (ssInds1.Count != ssInds2.Count)
					throw new ArgumentException("Number of indices differs");
				return LexComparer<int>.Cmp(Comparer<int>.Default.Compare, ssInds1, ssInds2);
			}
			else if (stC1.StartsWith("["))
			{
				return -1;
			} 
			else if (stC2.StartsWith("["))
			{
				return 1;
			}
			else 
			{
				return GenH.StrCmpCI(stC1, stC2);
			}
		}

		private static List<int> ParseArrayIndexExpression(string st)
		{
			// The shortest accepted form is one index inside brackets, as in "[x]". Surrounding
			// spaces around each index are trimmed, and any part that is not an int throws
			// FormatException.
			if (st.Length < 3 || !st.StartsWith("[") || !st.EndsWith("]"))
				throw new FormatException("Invalid array index expression");
			string[] ssInds = st.Substring(1, st.Length - 2).Split(',');
			List<int> ssIndsParsed = new List<int>(ssInds.Length);
			foreach (string stInd in ssInds) 
			{
				int iInd;
				if (!int.TryParse(stInd.Trim(), out iInd))
					throw new FormatException("Invalid array index expression");
				ssIndsParsed.Add(iInd);
			}
			return ssIndsParsed;
		}
	}
}
