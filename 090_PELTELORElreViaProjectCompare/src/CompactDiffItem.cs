using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ProjectCompare
{
	/// <summary>A block of rows of one state in a compact diff, with the items of each side.</summary>
	internal class CompactDiffItem : ICompactDiffItem
	{
		private readonly IList<object> _leftItems;
		private readonly IList<object> _rightItems;
		private readonly DiffState _diffState;

		public CompactDiffItem(IEnumerable<object> leftItems, IEnumerable<object> rightItems, DiffState diffState)
		{
			// The equal blocks of a compact diff share one list for both sides: keep it shared.
			_leftItems = leftItems as IList<object> ?? new LList<object>(leftItems);
			_rightItems = ReferenceEquals(rightItems, leftItems) ? _leftItems : rightItems as IList<object> ?? new LList<object>(rightItems);
			_diffState = diffState;
		}

		public DiffState DiffState
		{
			get { return _diffState; }
		}

		public IList<object> LeftItems
		{
			get { return _leftItems; }
		}

		public IList<object> RightItems
		{
			get { return _rightItems; }
		}

		public virtual int SkipCount
		{
			get { return 0; }
		}
	}
}
