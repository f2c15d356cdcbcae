/*
 * Extends the property grid so that Tab and Shift+Tab move between properties instead of leaving
 * the grid. It hooks the KeyDown event of the form found from the given handle and turns on
 * KeyPreview so that the form sees keys first. Each Tab builds a flat list of the visible
 * properties in display order and selects the neighbour of the current one.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.PackageManagement
{
	public class TabbedPropertyGrid : PropertyGrid
	{
		private int _nDirection;

		public TabbedPropertyGrid()
		{
		}
        
		public TabbedPropertyGrid(IntPtr handle)
		{
			SetHandle(handle);
		}

		/// <summary>
		/// A zero handle hooks nothing and leaves the normal Tab behaviour in place.
		/// </summary>
		public void SetHandle(IntPtr handle)
		{
			if (handle != IntPtr.Zero)
			{
				Form parentForm = Control.FromHandle(handle) as Form;
                parentForm.KeyPreview = true;
				parentForm.KeyDown += OnFormKeyDown;
			}
		}

		void OnFormKeyDown(object sender, KeyEventArgs e)
		{
			// Tab is taken over only when the mouse is over the grid, focus is inside it and the
			// key is Tab. Once past these checks, the key is swallowed even if no move follows.
			if (!RectangleToScreen(ClientRectangle).Contains(Cursor.Position))
			{
				return;
			}
			if (!ContainsFocus)
			{
				return;
			}
			if (e.KeyCode != Keys.Tab)
			{
				return;
			}
			e.Handled = true;
			e.SuppressKeyPress = true;
			if (e.KeyCode == Keys.Tab && e.Modifiers == Keys.Shift)
			{
				_nDirection = - 1;
			}
			else
			{
				_nDirection = 1;
			}

			GridItem currentItem = this.SelectedGridItem;
			if (currentItem == null)
			{
				return;
			}

			GridItem rootItem = currentItem;
			while(rootItem.GridItemType != GridItemType.Root)
			{
				rootItem = rootItem.Parent;
			}
			List<GridItem> items = new List<GridItem>();
			FindItems(rootItem, items);
			
			// IndexOf returns -1 for an item not in the list. In that case Tab lands on the first
			// item and Shift+Tab is clamped to 0. Tab on the last item does nothing.
			int nNext = items.IndexOf(currentItem) + _nDirection;
			if (nNext >= items.Count)
			{
				return;
			}
			this.SelectedGridItem = items[nNext < 0 ? 0 : nNext];
			this.SelectedGridItem.Select();
			ExpandAllGridItems();
		}

		/// <summary>
		/// Categories and the root are not added but walked into. A property is added, and its
		/// children follow it only when it is expanded. Other item types are skipped.
		/// </summary>
		private void FindItems(GridItem item, List<GridItem> gridItems)
		{
			// category: group
			// property: item
			// other: no item
			switch (item.GridItemType)
			{
				case GridItemType.Category:
				case GridItemType.Root:
					foreach(GridItem subItem in item.GridItems)
					{
						FindItems(subItem, gridItems);
					}
					break;
				case GridItemType.Property:
					gridItems.Add(item);
					if (!item.Expanded)
					{
						break;
					}
					foreach(GridItem subItem in item.GridItems)
					{
						FindItems(subItem, gridItems);
					}
					break;
			}
		}
	}
}
