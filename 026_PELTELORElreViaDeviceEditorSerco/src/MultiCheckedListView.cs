/*
 * A ListView with check boxes in which some indices can be locked: OnItemCheck reverts their check
 * changes, and their text is grey. CheckOnClick also toggles the check when the row is clicked.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	/// <summary>
	/// Checked list view whose single items can be disabled: a disabled item is drawn grey and
	/// keeps its check state.
	/// </summary>
	public class MultiCheckedListView : ListView
	{
		private readonly List<int> _disabledIndices = new List<int>();

		public MultiCheckedListView()
		{
			CheckBoxes = true;
		}

		public bool CheckOnClick { get; set; }

		public void SetIndexDisabledState(int index, bool isDisabled)
		{
			if (isDisabled && !_disabledIndices.Contains(index))
				_disabledIndices.Add(index);
			else if (!isDisabled)
				_disabledIndices.Remove(index);
			// The index is remembered even when no item exists yet, but its colour is set only for
			// an existing item.
			if (index >= 0 && index < Items.Count)
				Items[index].ForeColor = isDisabled ? SystemColors.GrayText : ForeColor;
		}

		protected override void OnItemCheck(ItemCheckEventArgs ice)
		{
			// Restoring the current value cancels the change, for clicks and programmatic changes
			// alike.
			if (_disabledIndices.Contains(ice.Index))
				ice.NewValue = ice.CurrentValue;
			base.OnItemCheck(ice);
		}

		protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
		{
			e.DrawDefault = true;
		}

		protected override void OnDrawItem(DrawListViewItemEventArgs e)
		{
			e.DrawDefault = true;
		}

		protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
		{
			e.DrawDefault = true;
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			ListViewItem item = GetItemAt(e.X, e.Y);
			// A click within 16 pixels of the item's left edge is not toggled here.
			if (CheckOnClick && item != null && e.X > item.Bounds.Left + 16)
				item.Checked = !item.Checked;
			base.OnMouseClick(e);
		}
	}
}
