/*
 * Lets the user drag the right edge of a table column to change its width. On mouse down, a hit
 * test along the column edges starts a drag. Mouse moves push the live width into the property
 * view and draw a dotted guide line. Mouse up writes the final width into the element and its
 * description tree and returns one TableColumnResizeAction for undo. The drag flag, column index,
 * left edge and last mouse X are shared between these calls and are only valid while a drag is
 * active.
 */
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using PELTELOR.ElreVia.VisualElem.VisualEditActions;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem.VisualArea;

namespace PELTELOR.ElreVia.VisualElem.Table.VisualEditActions
{
	internal sealed class TableColumnResizeHandler : AbstractTableEditHandler
	{
		/// <summary>
		/// Drag state: set on mouse down, read by move, up, cursor and painting, and cleared on
		/// mouse up.
		/// </summary>
		private bool _bDuringColumnResize = false;
		private int _iResizingColumnIndex = 0;
		private int _iResizingColumnLeftEdge = 0;
		private int _iLastMouseX = 0;

		internal TableColumnResizeHandler(GenericVisualElem owner, GenericVisualElem.VisualTableElem visualTableElem) : base(owner, visualTableElem)
		{
		}

		public override bool IsClickedToModify(int x, int y)
		{
			return IsOverColumnMargin(x);
		}

		/// <summary>
		/// While dragging left of the column's left edge, the cursor turns to No, because the width
		/// there would not be positive and is ignored.
		/// </summary>
		public override Cursor GetCursor(int x, int y, ref CursorState csState)
		{
			Cursor cursor = null;
			if(_bDuringColumnResize || IsOverColumnMargin(x))
			{
				if(_bDuringColumnResize && x < _iResizingColumnLeftEdge)
					cursor = Cursors.No;
				else
					cursor = Cursors.VSplit;
			}
			return cursor;
		}

		/// <summary>
		/// Starts a drag only when x lies within two pixels of a column's right edge. The result is
		/// always null, because nothing is committed yet.
		/// </summary>
		public override IUndoableAction[] HandleMouseDown(int x, int y, ref bool bProcessed)
		{
			int iLeftMargin = 0;
			int iColumnIndex = GetColumnMargin(x, ref iLeftMargin);

			// check if we hit the column margin
			if(iColumnIndex >= 0)
			{
				_bDuringColumnResize = true;
				_iResizingColumnIndex = iColumnIndex;
				_iResizingColumnLeftEdge = iLeftMargin;
				bProcessed = true;
			}

			return null;
		}

		public override IUndoableAction[] HandleMouseMove(int x, int y, ref bool bProcessed)
		{
			if(_bDuringColumnResize)
			{
				if(_iLastMouseX != x)
				{
					// A width of zero or less is skipped. The property view node is found by the
					// CRC32 of the width path, so the displayed value tracks the drag before it is
					// committed.
					int iNewWidth = x - _iResizingColumnLeftEdge;
					// column can't be negative
					if(iNewWidth > 0)
					{
						string strColWidthPath = GetColumnWidthPath(_iResizingColumnIndex);
						long iColWidthPathID = Utilities.CalculateCrc32(strColWidthPath);

						PropertyView.IPropertyViewNode propertyViewNode = GetOwner().GetPropertyViewNode(iColWidthPathID);
						propertyViewNode.Item.DataObject = iNewWidth;
					}
				}
				_iLastMouseX = x;
				bProcessed = true;
			}
			return null;
		}

		/// <summary>
		/// Commits the drag. The previous width is read before overwriting (0 if it is not an int),
		/// and the drag always ends here. An undo action is returned only for a positive width,
		/// even if the width member was not found.
		/// </summary>
		public override IUndoableAction[] HandleMouseUp(int x, int y, ref bool bProcessed)
		{
			IUndoableAction[] actions = null;

			if(_bDuringColumnResize)
			{
				try
				{
					ShowWaitCursor(true);

					int iPrevWidth = 0;

					int iNewWidth = x - _iResizingColumnLeftEdge;
					// column can't be negative
					if(iNewWidth > 0)
					{
						string strColWidthPath = GetColumnWidthPath(_iResizingColumnIndex);
						IVisualElemMember colWidthMember = GetOwner().GetVisualElemMember(strColWidthPath);
						if(colWidthMember != null)
						{
							iPrevWidth = GetIntValue(colWidthMember, 0);
							colWidthMember.Value = iNewWidth;

							ITypeNode[] typeNodes = Utilities.FindTypeNodesByPath(GetOwner().DescriptionTree.TypeNodes[(int) ExtendedPropertyPageIndex.PlugInProperties], strColWidthPath);
							if(typeNodes != null && typeNodes.Length > 0 && typeNodes[0] is IBasicTypeNode)
							{
								((IBasicTypeNode) typeNodes[0]).Value = iNewWidth;

								PropertyView.IPropertyViewNode propertyViewNode = GetOwner().GetPropertyViewNode(colWidthMember.Id);
								propertyViewNode.Item.DataObject = colWidthMember.Value;
							}

							GetOwner().OnElementChanged();
						}
					}

					_bDuringColumnResize = false;
					bProcessed = true;

					if(iNewWidth > 0)
					{
						TableColumnResizeAction action = new TableColumnResizeAction(GetOwner(), _iResizingColumnIndex, iPrevWidth, iNewWidth);
						actions = new TableColumnResizeAction[] {action};
					}
				}
				finally
				{
					ShowWaitCursor(false);
				}
			}

			return actions;
		}

		public override bool HandleKeyDown(Keys key, Keys modifiers, int iMouseX, int iMouseY)
		{
			return false;
		}

		public override bool HandleKeyUp(Keys key, Keys modifiers, int iMouseX, int iMouseY)
		{
			return false;
		}

		/// <summary>
		/// Draws the guide line at the last mouse X from the top to the bottom of the table
		/// rectangle.
		/// </summary>
		public override void DoAdditionalPainting(Graphics graphics)
		{
			if(_bDuringColumnResize)
			{
				Rectangle boundingRectangle = GetRect();
				Point start = Point.Empty, end = Point.Empty;

				start.X = _iLastMouseX;
				end.X = _iLastMouseX;
				start.Y = boundingRectangle.Top;
				end.Y = boundingRectangle.Bottom;

				graphics.DrawLine(GetDottedLinePen(), start, end);
			}
		}

		/// <summary>
		/// Walks columns from the table's left edge plus the row header width. Only columns whose
		/// Selected member is true add their width. A column hits when x is within ±2 pixels of its
		/// right edge, and iLeftMargin receives that column's left edge. Example with X 0, header
		/// 20 and widths 50 and 40: x 71 hits column 0 with left edge 20, while x 90 passes column
		/// 0 and then falls left of 112, which gives -1.
		/// </summary>
		private int GetColumnMargin(int x, ref int iLeftMargin)
		{
			bool bFound = false;
			int iMarginRange = 2; // 2 pixel around margin
			int iColumnIndex = 0;

			Rectangle rectTable = GetRect();

			int iHeaderMargin = RowHeaderWidth;

			int iLeftEdge = rectTable.X + iHeaderMargin;
			IVisualElemMember colWidthMember = null;
			int iColWidth = 0;

			StringBuilder colSelectedPath = null;
			bool bTableStillDrawn = true;

			while(bTableStillDrawn && !bFound && iColumnIndex < 100)
			{
				colSelectedPath = new StringBuilder();
				colSelectedPath.Append("Columns.Column.[").Append(iColumnIndex).Append("].Selected");
				colWidthMember = GetOwner().GetVisualElemMember(colSelectedPath.ToString());

				// A missing Selected member means the walk has run past the last column, so the
				// result becomes -1.
				if (colWidthMember == null)
				{
					// Fehler, wir kommen aus dem Anzeigebereich
					// get out of here
					bTableStillDrawn = false;
				}
				else
				{
					// neue Berechnung
					if (colWidthMember.Value != null && colWidthMember.Value is bool)
					{
						if ((bool) colWidthMember.Value)
						{
							colWidthMember = GetOwner().GetVisualElemMember(GetColumnWidthPath(iColumnIndex));
							iColWidth = GetIntValue(colWidthMember, 0);

							iLeftMargin = iLeftEdge;

							iLeftEdge += iColWidth;

							bFound = iLeftEdge - iMarginRange <= x && x <= iLeftEdge + iMarginRange;
						}
					}

					if (!bFound)
					{
						// Once x lies left of the current edge plus the range, no later column can
						// match, so the search stops with -1.
						if (x < iLeftEdge + iMarginRange)
						{
							// wir kommen aus dem Anzeigebereich
							// get out of here
							bTableStillDrawn = false;
						}
						else
						{
							iColumnIndex++;
						}
					}
				}
			}

			if (!bTableStillDrawn)
			{
				// kein gueltiger Spaltenindex
				iColumnIndex = -1;
			}

			return iColumnIndex;
		}

		private bool IsOverColumnMargin(int x)
		{
			int iLeftMargin = 0;
			return GetColumnMargin(x,ref iLeftMargin) >= 0;
		}
	}
}
