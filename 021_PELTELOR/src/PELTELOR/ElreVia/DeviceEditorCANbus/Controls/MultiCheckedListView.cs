/*
 * A ListView that paints its own rows: a checkbox on ExtendedListViewItem rows only, alternating
 * background bands per group, and per-subitem brushes and font styles from
 * ExtendedListViewItemBase. OnPaint works out which items the clip rectangle covers and hands each
 * one to RedrawItem, then draws column separators when GridLines is set. Checking goes through
 * OnMouseClick: a left click within the first 16 pixels toggles the selected item through
 * OnItemCheck, which keeps the old state for indices marked disabled. ReadOnly and a disabled
 * control block clicks and grey the boxes. AdjustColumnWidths sizes columns to their text and then
 * spreads out the leftover client width.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.ControlsContrib.Common;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Controls
{
	public class MultiCheckedListView : ListView
	{
		public MultiCheckedListView()
		{
			OwnerDraw = false;
			DrawColumnHeader += this_DrawColumnHeader;
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			// UserPaint with OwnerDraw off means OnPaint below draws every row.
			SetStyle(ControlStyles.UserPaint, true);
		}
		
		public bool ReadOnly
		{
			get { return _bReadOnly; }
			// Invalidate only queues a repaint, so the later paint already sees the new value.
			set { if (value != _bReadOnly) { Invalidate(true);} _bReadOnly = value; }
		}

		private void this_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
		{
			e.DrawDefault = true;
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			// The made-up click has X = 0, inside the 16-pixel checkbox strip, so this key toggles
			// the selected item just as a click on its box would.
			if (e.KeyValue == 32)
			{
				MouseEventArgs eMouse = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);
				OnMouseClick(eMouse);
			}

			if (e.KeyValue == 38)
				this.Invalidate(this.ClientRectangle);

			base.OnKeyDown(e);
		}

		public int[] GetDisabledIndices()
		{
			// The indices are stored as boxed ints; ToArray with typeof(int) unboxes them into a
			// typed array.
			return (int[])_disabledIndices.ToArray(typeof(int));
		}
		public bool GetIndexDisabledState(int index) { return _disabledIndices.Contains(index); }
		/// <summary>
		/// Indices are positions, so a mark applies to whichever item sits at that index; adding
		/// twice keeps one entry.
		/// </summary>
		public void SetIndexDisabledState(int index, bool isDisabled)
		{
			if (isDisabled)
			{
				if (!_disabledIndices.Contains(index))
				{
					_disabledIndices.Add(index);
				}
			}
			else
			{
				_disabledIndices.Remove(index);
			}
			// Repaints so the box shows its greyed or normal state.
			this.Invalidate(this.ClientRectangle);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			int heightItem = 0;
			if (null != TopItem)
			{
				//Items displayed by ListView use virtual item numbers that have no relation to actual Item Index.
				using (Brush bgBrush = new SolidBrush(this.BackColor))
				{ e.Graphics.FillRectangle(bgBrush, e.ClipRectangle); }

				// First row to draw is the clip offset in rows plus TopItem.Index, started two
				// rows early. For example, with row height 17, clip Y 34 and TopItem.Index 10,
				// this gives 34 / 17 + 10 - 2 = 10.
				int itemIndex = e.ClipRectangle.Y / TopItem.Bounds.Height + TopItem.Index - 2;
				if (itemIndex < 0) itemIndex = 0; //CanEds with scrollbar are drawn correctly this way.

				// Row count for the clip height plus one; the loop runs through i = heightItem, so
				// with clip height 51 and row height 17 it draws 4 + 1 = 5 rows, stopping early at
				// the last item.
				heightItem = e.ClipRectangle.Height / TopItem.Bounds.Height + 1;
				for (int i = 0; ((i <= heightItem) && (itemIndex + i < Items.Count)); i++)
				{
					ListViewItem lvItemToDraw = Items[itemIndex + i];

					// Only the Selected and Checked flags are carried into the state passed to
					// RedrawItem.
					ListViewItemStates state = new ListViewItemStates();
					if (lvItemToDraw.Selected)
					{
						state |= ListViewItemStates.Selected;
					}
					if (lvItemToDraw.Checked)
					{
						state |= ListViewItemStates.Checked;
					}

					DrawListViewItemEventArgs ie = new DrawListViewItemEventArgs(e.Graphics, lvItemToDraw,
						lvItemToDraw.Bounds, lvItemToDraw.Index, state);

					RedrawItem(lvItemToDraw, ie);
				}
			}
			// base.OnPaint raises the Paint event after the rows are drawn, so subscribers draw on
			// top of them.
			base.OnPaint(e);

			//on ListView setting ownerdrawn to false the ColumnSeparators are no longer shown.
			if (GridLines && Columns.Count> 0)
			{
				// Each separator sits at the running left edge plus the column width minus 1;
				// columns 80 and 120 wide give lines at x = 79 and x = 199.
				int nCurWidth = 0;
				for (int i = 0; i < Columns.Count; i++)
				{
					int columnWidth = Columns[i].Width;
					Rectangle columnHeaderRect = new Rectangle(nCurWidth, e.ClipRectangle.Y, columnWidth - 1, e.ClipRectangle.Height);				
					using (Pen line = new Pen(SystemBrushes.Control))
					{
						e.Graphics.DrawLine(line, columnHeaderRect.Right, columnHeaderRect.Top, columnHeaderRect.Right, columnHeaderRect.Bottom);
						nCurWidth += columnWidth;
					}
				}
			}
		}

		#region DoDrawing
		private void RedrawItem(object sender, DrawListViewItemEventArgs e)
		{
			ListViewItem itemToDraw = e.Item;
			bool bIsChildItem = false;
			Rectangle itemBounds = new Rectangle(e.Bounds.Left, e.Bounds.Top, e.Bounds.Width, e.Bounds.Height);

			// Toggles once for every ExtendedListViewItem up to and including this row, so a
			// parent and the child rows after it share one band. For items P, C, C, P the first
			// three get the Window fill and the last gets the Control fill. This costs a pass over
			// all earlier items for each row.
			for (int i = 0; i <= itemToDraw.Index; i++)
			{
				if (Items[i] is ExtendedListViewItem)
				{
					bIsChildItem = !bIsChildItem;
				}
			}

			//check BackColor Set (Some GDI++ Patches Chane the back ground for the logo..)
			if (BackColor == SystemColors.Window)
			{
				if (bIsChildItem) e.Graphics.FillRectangle(SystemBrushes.Window, itemBounds);
				else e.Graphics.FillRectangle(SystemBrushes.Control, itemBounds);
			}

			// Box is 15 by 15 at the row's left edge, shrunk to 13 by 13 at (left+1, top+1); the
			// text area starts at its right edge, left+14.
			Rectangle checkBoxRect = new Rectangle(e.Bounds.Left, e.Bounds.Top, 15, 15);
			checkBoxRect.Inflate(-1, -1);

			//and the Item area
			Rectangle RectangleToDraw = new Rectangle(checkBoxRect.Right, e.Bounds.Top, e.Bounds.Width - checkBoxRect.Width - 2, e.Bounds.Height);

			//First draw the background
			if ((e.State & ListViewItemStates.Selected) != 0)
			{
				// Selected rows get a fill computed by ColorHelper from Highlight and Window; only
				// the focused item gets a visible Highlight border, because the other pen is
				// transparent.
				using (SolidBrush bgBrush = new SolidBrush(ColorHelper.CalculateColor(SystemColors.Highlight, SystemColors.Window, 70)))
				{ e.Graphics.FillRectangle(bgBrush, RectangleToDraw); }
				//Then a non filled rectangle arround it.
				Pen p = new Pen(Color.Transparent, 0);
				using (p)
				{
					Pen usePen;
					if (!e.Item.Focused) usePen = p; 
					else usePen = SystemPens.Highlight;
					e.Graphics.DrawRectangle(usePen, RectangleToDraw.X, RectangleToDraw.Y, RectangleToDraw.Width - 1, RectangleToDraw.Height - 1);
				}
			}

			//Start to draw the text 
			SolidBrush foreBrush = new SolidBrush(SystemColors.ControlDarkDark);
			using (foreBrush)
			{
				Brush useBrush = SystemBrushes.ControlText;

				int posX = RectangleToDraw.X, posY = RectangleToDraw.Y;

				// create fonts
				Dictionary<FontStyle, Font> fonts = new Dictionary<FontStyle, Font>();
				// Bold is created up front as the default for ExtendedListViewItem rows; other
				// custom styles are cached here per row, and all of them are disposed after the
				// subitems are drawn.
				fonts.Add(FontStyle.Bold, new Font(this.Font.FontFamily, this.Font.Size, FontStyle.Bold));

				for (int i = 0; i < itemToDraw.SubItems.Count; i++)
				{
					Brush textBrush = null;
					Font subItemFont = null;

					///get the Useforecolor
					if (itemToDraw is ExtendedListViewItemBase)
					{
						textBrush = (itemToDraw as ExtendedListViewItemBase).GetCustomTextBrush(i);

						FontStyle fontstyle;
						if ((itemToDraw as ExtendedListViewItemBase).GetCustomFontStyle(i, out fontstyle))
						{
							if (!fonts.TryGetValue(fontstyle, out subItemFont))
							{
								subItemFont = new Font(this.Font.FontFamily, this.Font.Size, fontstyle);
								fonts.Add(fontstyle, subItemFont);
							}
						}
					}

					// Fallbacks: ControlText brush, bold font for ExtendedListViewItem rows, and
					// the control's own font otherwise.
					if (textBrush == null)
						textBrush = useBrush;
					if (subItemFont == null)
						if (itemToDraw is ExtendedListViewItem)
							subItemFont = fonts[FontStyle.Bold];
						else
							subItemFont = Font;

					int width;
					try
					{
						// Column 0 loses 16 pixels for the checkbox. If there are more subitems
						// than columns, the index throws and 100 pixels is used. For columns 120
						// and 80 with the text area at left+14, subitem 0 is drawn at left+15 with
						// width 103, and subitem 1 at left+119 with width 79.
						width = Columns[i].Width;
						if (i == 0) width -= 16;
					}
					catch
					{
                        width = 100;
					}
					Rectangle rect = new Rectangle(posX + 1, posY, width - 1, Font.Height);
					string sText = itemToDraw.SubItems[i].Text;
					e.Graphics.DrawString(sText, subItemFont, textBrush, rect);
					posX += width;
				}

				foreach(Font f in fonts.Values)
					f.Dispose();
				fonts.Clear();

				// The box is greyed if the item itself, the whole list, the control or this index
				// is marked read-only or disabled.
				ButtonState ButtonFlag = ButtonState.Flat;
				if ((itemToDraw is ExtendedListViewItem) && (itemToDraw as ExtendedListViewItem).ReadOnly)
					ButtonFlag |= ButtonState.Inactive;
				if ((_bReadOnly == true) || (this.Enabled == false) ||(_disabledIndices.Contains(e.Item.Index)))
					ButtonFlag |= ButtonState.Inactive;
				if (itemToDraw.Checked)
					ButtonFlag |= ButtonState.Checked;

				//and draw the Items
				if (itemToDraw is ExtendedListViewItem)
				{
					ControlPaint.DrawCheckBox(e.Graphics, checkBoxRect, ButtonFlag);
				}
				// Only set when the caller's state has Focused; the state built in OnPaint never
				// does.
				if ((e.State & ListViewItemStates.Focused) != 0)
				{
					// Draw the focus rectangle around the bounds of the row.
					ControlPaint.DrawFocusRectangle(e.Graphics, RectangleToDraw);
				}
			}
		}
		#endregion

		#region Old Event Handlers
		/// <summary>
		/// When false, a click toggles only if the same item was already selected on the previous
		/// checkbox click, so the first click selects and the second toggles.
		/// </summary>
		public bool CheckOnClick
		{
			get { return _checkOnClick; }
			set
			{
				_checkOnClick = value;
			}
		}
		protected override void OnItemCheck(ItemCheckEventArgs ice)
		{
			if (_disabledIndices.Contains(ice.Index))
			{
				// For a disabled index the new value is forced back to the current one and
				// base.OnItemCheck, which raises ItemCheck, is not called.
				ice.NewValue = ice.CurrentValue;

			}
			else
				base.OnItemCheck(ice);
			this.Invalidate(this.ClientRectangle);
		}
		protected override void OnMouseClick(MouseEventArgs e)
		{
			// Repaints before the read-only check, so every click refreshes the view.
			this.Invalidate(this.ClientRectangle);
			if (_bReadOnly || !this.Enabled)
					return;

			if (e.Button == MouseButtons.Left)
			{
				if (SelectedIndices.Count > 0 && e.X < 16)
				{
					// Acts on the first selected item, not on the item under the mouse.
					int index = SelectedIndices[0];
					if (_checkOnClick || _prevSelectedIndex == index)
					{
						if ((Items[index] is ExtendedListViewItem) && !(Items[index] as ExtendedListViewItem).ReadOnly)
						{
							CheckState oldValue = Items[index].Checked ? CheckState.Checked : CheckState.Unchecked;
							CheckState newValue = oldValue == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked;
							ItemCheckEventArgs ie = new ItemCheckEventArgs(index, newValue, oldValue);
							OnItemCheck(ie);
							// Applies whatever NewValue OnItemCheck left, so a disabled index
							// keeps its state.
							Items[index].Checked = (ie.NewValue == CheckState.Checked);
						}
					}
					// Updated on every left click in the box strip, whether or not a toggle
					// happened.
					_prevSelectedIndex = index;
				}
			}
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			if (_bReadOnly || !this.Enabled)
				return;

			if (e.Button == MouseButtons.Left)
			{
				// Double-clicks on the checkbox strip never reach base.OnMouseDoubleClick, so
				// MouseDoubleClick subscribers do not see them.
				if (e.X > 16)
                    base.OnMouseDoubleClick(e);
			}
		}
		#endregion

		
		//adjust column widths to largest item
		public void AdjustColumnWidths()
		{
			this.BeginUpdate();
			try
			{
				int nWidthTotal = 0;
				// Running maximum of caption widths across all columns, later used as the floor
				// for every column.
				int nMinColumnWidth = 0; //column must be at least the same width as the column caption (incl. padding)
				for (int i = 0; i < Columns.Count; i++)
				{
					//set width to largest child + leftover, or width of caption
					int colWidth = TextRenderer.MeasureText(Columns[i].Text, Font).Width + Margin.Left + Margin.Right;
					if (colWidth > nMinColumnWidth)
						nMinColumnWidth = colWidth;
					for (int j = 0; j < Items.Count; j++)
					{
						int subItemWidth = 0;
						if (Items[j].SubItems.Count > i)
							subItemWidth = TextRenderer.MeasureText(Items[j].SubItems[i].Text, Font).Width;
						if (subItemWidth > colWidth)
							colWidth = subItemWidth;
					}
					// Adds 30%, truncated, so a 100-pixel column becomes 130.
					Columns[i].Width = colWidth + (int)(colWidth * 0.3); //leave a bit more space between columns to distinguish them
					nWidthTotal += Columns[i].Width;
				}

				//redistribute extra width exactly
				int nExtraWidth = ClientSize.Width - nWidthTotal - Columns.Count/*-1 column separator width*/;
				if (nExtraWidth != 0)
				{
					for (int i = 0; i < Columns.Count; i++)
					{
						int colWidthAdjust = (int)(nExtraWidth * ((double)Columns[i].Width / (double)nWidthTotal));
						if ((Columns[i].Width + colWidthAdjust) >= nMinColumnWidth)
							Columns[i].Width += colWidthAdjust;
					}
				}
			}
			catch
			{
				
			}
			// The empty catch swallows any exception, so EndUpdate still runs after a failure.
			this.EndUpdate();
		}

		//private
		bool _bReadOnly;
		bool _checkOnClick;
		ArrayList _disabledIndices = new ArrayList();
		/// <summary>
		/// -1 means no earlier checkbox click.
		/// </summary>
		int _prevSelectedIndex = -1;
	}
}
