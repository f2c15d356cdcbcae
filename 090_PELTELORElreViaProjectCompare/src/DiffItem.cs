/*
 * Holds one row of a two-way comparison: the left and right items and their diff state, all fixed
 * at construction.
 */
namespace PELTELOR.ElreVia.ProjectCompare
{
	/// <summary>One row of a list diff.</summary>
	internal class DiffItem : IDiffItem2
	{
		private readonly object _leftItem;
		private readonly object _rightItem;
		private readonly DiffState _diffState;

		public DiffItem(object leftItem, object rightItem, DiffState diffState)
		{
			_leftItem = leftItem;
			_rightItem = rightItem;
			_diffState = diffState;
		}

		public object LeftItem
		{
			get { return _leftItem; }
		}

		public object RightItem
		{
			get { return _rightItem; }
		}

		public DiffState DiffState
		{
			get { return _diffState; }
		}

		/// <summary>
		/// Zero here; it is virtual so a derived row can return another count.
		/// </summary>
		public virtual int SkipCount
		{
			get { return 0; }
		}
	}
}
