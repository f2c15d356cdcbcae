/*
 * Holds one row of a three-way comparison: the item from each of left, base and right, the three
 * pairwise diff states, and the row's own state.
 */
namespace PELTELOR.ElreVia.ProjectCompare
{
	/// <summary>One row of a three-way diff; the engine sets its range state when the range closes.</summary>
	internal class Diff3Item : IDiff3Item
	{
		public Diff3Item(object leftItem, object baseItem, object rightItem, DiffState leftBaseState, DiffState rightBaseState, DiffState leftRightState, Diff3ItemState itemState, Diff3SequenceState sequenceState)
		{
			LeftItem = leftItem;
			BaseItem = baseItem;
			RightItem = rightItem;
			LeftBaseState = leftBaseState;
			RightBaseState = rightBaseState;
			LeftRightState = leftRightState;
			ItemState = itemState;
			SequenceState = sequenceState;
		}

		public object LeftItem { get; private set; }

		public object BaseItem { get; private set; }

		public object RightItem { get; private set; }

		public DiffState LeftBaseState { get; private set; }

		public DiffState RightBaseState { get; private set; }

		public DiffState LeftRightState { get; private set; }

		public Diff3ItemState ItemState { get; private set; }

		/// <summary>
		/// This is the only writable property; all the others are fixed by the constructor.
		/// </summary>
		public Diff3SequenceState SequenceState { get; set; }
	}
}
