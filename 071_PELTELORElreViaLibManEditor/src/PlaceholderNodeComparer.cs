using System;
using System.Collections;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// This class implements an IComparer to sort all child nodes in the <c>TreeTableView</c>.
	/// </summary>
	internal class PlaceholderNodeComparer : IComparer
	{
		/// <summary>
		/// Singleton.
		/// </summary>
		internal static readonly IComparer Singleton = new PlaceholderNodeComparer();

		/// <summary>
		/// Compare column 0 of both child nodes
		/// </summary>
		public int Compare(object x, object y)
		{
			// Both arguments must be tree table nodes; anything else throws InvalidCastException.
			ITreeTableNode v1 = (ITreeTableNode)x;
			ITreeTableNode v2 = (ITreeTableNode)y;
			string t1 = v1.GetValue(0) as string;
			string t2 = v2.GetValue(0) as string;
			// Case-insensitive name order; a null name from column 0 sorts before any string.
			return String.Compare(t1, t2, true);
		}
	}
}
