/*
 * Lets the user pick one visual element from a drop-down list and read back its id. The
 * constructor wraps each element implementing IVisualElem6 in an item shown as "InstanceName,
 * #Id", fills the combo box and preselects the item matching idSelected; SelectedElementId returns
 * that id.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
	public partial class ElementSelectionControl : UserControl
	{
		private class VisualElementItem
		{
			private IVisualElem6 _elem;

			public VisualElementItem(IVisualElem6 elem)
			{
				if (elem == null)
					throw new ArgumentNullException("elem");

				_elem = elem;
			}

			public int ElementId
			{
				get { return _elem.Id; }
			}
			public override string ToString()
			{
				return string.Format("{0}, #{1}", _elem.InstanceName, _elem.Id);
			}
		}

		public ElementSelectionControl(ICollection<IVisualElem> availableElements, int idSelected)
		{
			if (availableElements == null)
				throw new ArgumentNullException("availableElements");

			this.InitializeComponent();

			VisualElementItem itemSelected = null;

			// create Item list from available list
			foreach (IVisualElem item in availableElements)
			{
				// Elements not implementing IVisualElem6 are skipped and never listed.
				IVisualElem6 elem = item as IVisualElem6;
				if (elem != null)
				{
					VisualElementItem newItem = new VisualElementItem(elem);

					// An idSelected of -1 preselects nothing; with duplicate ids the last match
					// wins.
					if (idSelected != -1 && newItem.ElementId == idSelected)
					{
						itemSelected = newItem;
					}
					// add to combobox
					_cbElement.Items.Add(newItem);
				}
			}

			// select element
			if (itemSelected != null)
			{
				_cbElement.SelectedItem = itemSelected;
			}
			
		}

		public int SelectedElementId
		{
			get
			{
				if (_cbElement.SelectedItem != null)
				{
					VisualElementItem item = (VisualElementItem)_cbElement.SelectedItem;
					return item.ElementId;
				}
				// -1 also results when the list is empty.
				return -1;
			}
		}

		/// <summary>
		/// Leaves the combo box empty, so SelectedElementId returns -1.
		/// </summary>
		public ElementSelectionControl()
		{
			this.InitializeComponent();
		}
	}
}
