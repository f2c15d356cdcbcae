/*
 * Handles pointer movement, pointer leave, key down and key press for the graphical editor. On
 * each mouse move it looks for a draggable routed line segment under the pointer and sets a split
 * cursor for it. Otherwise it picks a cross or arrow cursor from the current toolbox tool and from
 * where the pointer sits relative to the dangling cells area and the page margins. Once the left
 * button leaves the drag limit rectangle, it starts a drag of pin cells or of proxy copies of the
 * selection, sharing source and target guids through static fields. Keys move, navigate or edit
 * the selection.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{
	internal partial class GfxEdAdapter : ICFCViewModel, IDisposable
	{
		#region Eventhandler CFCGfxEditor / CFCGfxEditorHelper

		/// <summary>
		/// Works in stages: rubberline detection, cursor choice, tooltip hiding, then a possible
		/// drag start. Rubberline detection runs only with no inline monitoring, in an editable
		/// view, and when no button is pressed or OppressRubberline was set on an earlier move.
		/// </summary>
		private void OnMouseMove(object sender, MouseEventArgs e)
		{
			ICFCRoutingImplementationObject cImpObj = Host.RoutingImplementationObject;
			Point gridPoint = GetGridPointMousePosition();
			if (InlineMonitoring == null && !ReadOnly && (e.Button == MouseButtons.None || Control.OppressRubberline))
			{
				if (cImpObj != null && !this._bPaintRubberline)
				{
					// Looks up the routing path segment at the grid point under the pointer.
					this._lineSegment = cImpObj.RoutingPaths.GetLineSegment(gridPoint);
					// Both branches reject a segment whose end point is a joint, so only segments
					// ending at a non-joint point stay draggable.
					if (_lineSegment != null && !_lineSegment.StartPoint.IsJoint && _lineSegment.EndPoint.IsJoint)
					{
						_lineSegment = null;
					}
					else if (_lineSegment != null && _lineSegment.StartPoint.IsJoint && _lineSegment.EndPoint.IsJoint)
					{
						_lineSegment = null;
					}
					if(_lineSegment != null){
						// A segment is dropped if any connection at this grid point belongs to an
						// item that is part of a group.
						foreach (long connectionId in _routingTable.GetConnectionIds(gridPoint.X, gridPoint.Y))
						{
							ICFCItem5 item = cImpObj.Find(connectionId) as ICFCItem5;
							if (item != null && item.IsPartOfAGroup)
							{
								_lineSegment = null;
								_bPaintRubberline = false;
							}
						}
					}
					if (this._lineSegment != null)
					{
						this._bPaintRubberline = true;
						// Copies the PathInvalid flag from the routing table onto the segment's
						// own points so the segment carries that marking.
						if (_routingTable.GetPointFlags(_lineSegment.StartPoint.ToPoint()).HasFlag(PointFlags.PathInvalid))
						{
							_lineSegment.StartPoint.Flags |= PointFlags.PathInvalid;
						}
						if (_routingTable.GetPointFlags(_lineSegment.EndPoint.ToPoint()).HasFlag(PointFlags.PathInvalid))
						{
							_lineSegment.EndPoint.Flags |= PointFlags.PathInvalid;
						}
					}
					if (e.Button == MouseButtons.XButton1)
					{
						this._bPaintRubberline = true;
					}
					else if (e.Button != MouseButtons.XButton1
						&& this._bPaintRubberline)
					{
						this._bPaintRubberline = false;
						Control.Repaint();
					}
					else
					{
						this._bPaintRubberline = false;
					}
				}
				else if (e.Button != MouseButtons.XButton1
					&& this._bPaintRubberline)
				{
					this._bPaintRubberline = false;
					Control.Repaint();
				}
				else if(e.Button != MouseButtons.XButton1)
				{
					this._bPaintRubberline = false;
				}
			}
			// A segment under the pointer gets a split cursor by orientation. Setting
			// OppressRubberline lets the detection block above run on later moves even with a
			// button pressed.
			if (this._lineSegment != null
				&& InlineMonitoring == null)
			{
				Control.Cursor =
					(this._lineSegment.Orientation == PELTELOR.ElreVia.CFCObject.Orientation.Horizontal)
					? Cursors.HSplit
					: Cursors.VSplit;
				Control.OppressRubberline = true;
			}
			else
			{
				Control.Cursor = Cursors.Default;
				Control.OppressRubberline = false;
			}
			bool bCrossCursor = false;
			ItemType ct = Host.SelectedToolBoxItem;
			// Select and Move tools never show the cross cursor. A left-button move with them
			// records this host and its object guid as the drag-and-drop source, which the removal
			// check after the drop compares.
			if (   ct != ItemType.SelectTool
				&& ct != ItemType.MoveTool
				)
			{
				Point ptCanvas = Control.PointToCanvas(new Point(e.X, e.Y));
				GfxCell touchedCell = Control.GetCellAt(ptCanvas);
				switch (ct)
				{
					case ItemType.RectangleTool:
						break;

					case ItemType.InputTool:
					case ItemType.OutputTool:
					case ItemType.ReturnTool:
					case ItemType.InoutTool:
					case ItemType.JumpTool:
					case ItemType.LabelTool:
					case ItemType.CommentTool:
					case ItemType.AlternativeOutputTool:
						// These placement tools show the cross only over an empty spot, and only
						// inside the dangling cells area when one exists.
						if (touchedCell != null)
							break;

						if (Control.DanglingCellsArea != null
							&& !Control.DanglingCellsArea.Rectangle.Contains(ptCanvas)
							)
							break;

						bCrossCursor = true;
						break;

					case ItemType.OutputConditionTool:
						if (touchedCell != null)
							break;

						// Also accepts the strip left of the area, from x=0 with margin width. For
						// example, an area at Top 40 and Height 400 with a margin of 80 gives (0,
						// 40, 80, 400).
						if (Control.DanglingCellsArea != null
							&& !Control.DanglingCellsArea.Rectangle.Contains(ptCanvas)
							&& !new Rectangle(0, Control.DanglingCellsArea.Rectangle.Top, _pageMarginWidth, Control.DanglingCellsArea.Rectangle.Height).Contains(ptCanvas)
							)
							break;

						bCrossCursor = true;
						break;

					case ItemType.SelfTool:
						if (touchedCell != null)
							break;

						// Also accepts the strip of margin width starting at the area's right
						// edge.
						if (Control.DanglingCellsArea != null
							&& !Control.DanglingCellsArea.Rectangle.Contains(ptCanvas)
							&& !new Rectangle(Control.DanglingCellsArea.Rectangle.Right, Control.DanglingCellsArea.Rectangle.Top, _pageMarginWidth, Control.DanglingCellsArea.Rectangle.Height).Contains(ptCanvas)
							)
							break;

						bCrossCursor = true;
						break;

					// Unlike the placement tools, New and Delete need a cell under the pointer.
					case ItemType.NewTool:
					case ItemType.DeleteTool:
						if (touchedCell == null)
							break;

						bCrossCursor = true;
						break;

					case ItemType.ConditionTool:
						if (touchedCell != null)
							break;

						// Only the right-hand strip counts here, not the dangling area itself.
						if (Control.DanglingCellsArea != null
							&& !new Rectangle(Control.DanglingCellsArea.Rectangle.Right, Control.DanglingCellsArea.Rectangle.Top, _pageMarginWidth, Control.DanglingCellsArea.Rectangle.Height).Contains(ptCanvas)
							)
							break;

						bCrossCursor = true;
						break;

					case ItemType.ReturnFalseTool:
						if (touchedCell != null)
							break;

						// Only the left-hand strip at x=0 counts here.
						if (Control.DanglingCellsArea != null
							&& !new Rectangle(0, Control.DanglingCellsArea.Rectangle.Top, _pageMarginWidth, Control.DanglingCellsArea.Rectangle.Height).Contains(ptCanvas)
							)
							break;

						bCrossCursor = true;
						break;

					default:
						break;
				}
			}
			else
			{
				if (e.Button == MouseButtons.Left)
				{
					s_dndSourceHost = Host;
					s_dndBeginDragObjectGuid = Host.ObjectGuid;
				}
			}
			// A selection of zero or several pages turns the cross off. A null SelectedPageIds
			// leaves it as it is.
			if (Host.SelectedPageIds != null && Host.SelectedPageIds.Length != 1)
			{
				bCrossCursor = false;
			}
			// The split cursor set for a line segment is kept.
			if (_lineSegment == null)
			{
				Control.Cursor = bCrossCursor ? Cursors.Cross : Cursors.Arrow;
			}

			// The tooltip is hidden once the pointer leaves the rectangle it was shown for.
			if (!_toolTipRectangle.IsEmpty && !_toolTipRectangle.Contains(e.X, e.Y))
			{
				_toolTip.Hide(Control);
				_toolTipRectangle = Rectangle.Empty;
			}

			this._currentMousePosition = new Point(e.X, e.Y);
			this._windowInFront = true;
			if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
			{
				// An empty _dragLimitRect means no drag can start. Otherwise the drag begins only
				// after the pointer leaves that rectangle.
				if ( _dragLimitRect != Rectangle.Empty
					&& !_dragLimitRect.Contains(e.X, e.Y) )
				{
					Point ptClient = new Point(e.X, e.Y);
					Point ptCanvas = Control.PointToCanvas(ptClient);
					CFCCell draggedCell = Control.GetCellAt(ptCanvas) as CFCCell;
					// If the pointer is not over a cell, a single selected cell is used instead.
					if (draggedCell == null && Control.SelectedCells != null && Control.SelectedCells.Count == 1)
					{
						draggedCell = Control.SelectedCells[0] as CFCCell;
					}
					// A pin cell is dragged on its own with Move or Link and returns before any
					// copies are built.
					if (draggedCell != null && draggedCell is CFCPinCell)
					{
						Control.DoDragDrop(draggedCell, DragDropEffects.Move | DragDropEffects.Link);
						Control.EraseRubberbandLine();
						return;
					}

					// Create a copy of the selected cells; they shall get deep copies of the
					// element's model to be able to use them detached in another container
					LList<GfxCell> dragCells = new LList<GfxCell>();
					// only remove CFCCells, these are the only selectable objects now
					LList<long> removeItemIds = new LList<long>();

					LList<ItemInfo> infosOfDraggedItems = new LList<ItemInfo>();
					PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext preCompileContext = Common.GetPrecompileContext(Host.ProjectHandle, Host.ObjectGuid);

					PageArea? newArea = null;
					foreach (CFCCell cellInfo in Control.SelectedCells)
					{
						if (cellInfo.Parent == null) // drag only items, not sugiyama edges
						{
							CFCProxyCell copyCell = new CFCProxyCell(cellInfo);
							
							// Proxy bounds are relative to the snapped pointer. A cell at (120,
							// 80) with the pointer snapped to (100, 60) gets a proxy at (20, 20).
							Point snapPt = SnapToGrid(ptCanvas);
							// keep the relative position of this cell to the pointer
							copyCell.Bounds = new Rectangle(
								cellInfo.Left - snapPt.X,
								cellInfo.Top - snapPt.Y,
								cellInfo.Width,
								cellInfo.Height);
							
							dragCells.Add(copyCell);
							
							// These ids are removed after the drop if the cells landed in another
							// editor.
							removeItemIds.Add(copyCell.Cell.ItemId);
							if (Host.SelectedPageIds != null && Host.SelectedPageIds.Length == 1)
							{
								ICFCElement2 elem35 = Host.ImplementationObject.Find(cellInfo.ItemId) as ICFCElement2;
								if (elem35 != null && elem35 is ICFCElement2)
								{
									Guid typeOfElement = TypeGuidAttribute.FromObject(elem35).Guid;
									// s_inOrOutputInMargin is set when the element lies inside its
									// margin rectangle. It is static and is not reset in this
									// method.
									if (elem35 != null && elem35.PageArea == PageArea.InputsInMargin)
									{
										if (GetMarginRect(elem35, PageArea.Left).Contains(cellInfo.AbsoluteBounds))
											s_inOrOutputInMargin = true;
									}
									if (elem35 != null && elem35.PageArea == PageArea.OutputsInMargin)
									{
										if (GetMarginRect(elem35, PageArea.Right).Contains(cellInfo.AbsoluteBounds))
											s_inOrOutputInMargin = true;
									}
									// An unplaced input or output element is switched to the
									// matching margin area before the drag, if modification is
									// allowed.
									if (typeOfElement == APEnvironment.CFCInputElementTypeGuid
										&& elem35.PageArea == PageArea.None
										)
									{
										if (Host.AttemptToModify())
										{
											elem35.PageArea = PageArea.InputsInMargin;
										}
									}
									else if (typeOfElement == APEnvironment.CFCOutputElementTypeGuid
											&& elem35.PageArea == PageArea.None
										)
									{
										if (Host.AttemptToModify())
										{
											elem35.PageArea = PageArea.OutputsInMargin;
										}
									}
									// newArea combines the areas across the selection. The first
									// area sets it. Mixing None with Left or Right aborts the
									// whole drag. None followed by a margin area becomes that
									// margin area, and other mixes keep the first value.
									PageArea originalArea = elem35 != null ? elem35.PageArea : PageArea.None;
									if (newArea == null)
									{
										newArea = originalArea;
									}
									else if (newArea.Value
										!= originalArea)
									{
										if ((newArea.Value == PageArea.None
											&& (originalArea == PageArea.Left || originalArea == PageArea.Right))
											|| (originalArea == PageArea.None
											&& (newArea.Value == PageArea.Left || newArea.Value == PageArea.Right))
											)
										{
											return;
										}

										if (newArea.Value == PageArea.None
											&& (originalArea == PageArea.InputsInMargin || originalArea == PageArea.OutputsInMargin)
											)
										{
											newArea = originalArea;
										}
									}
								}
							}
						}

						// Item info is collected only for text items, and only the first entry is
						// used for the instance path.
						PELTELOR.ElreVia.CFCObject.ICFCItem item = Host.ImplementationObject.Find(cellInfo.ItemId);
						if (preCompileContext != null && item != null)
						{
							ItemInfo iteminfo = null;
							if (item is ICFCText)
							{
								iteminfo = Common.GetItemInfoForText(preCompileContext, (ICFCText)item, Host.ObjectGuid, Host.ProjectHandle);
							}
							if (iteminfo != null)
							{
								infosOfDraggedItems.Add(iteminfo);
							}
						}
					}
					if (newArea == null)
						newArea = PageArea.None;

					// The old area is restored after the drop. During the drag it is widened by
					// newArea. For an old area of (80, 0, 640, 400), Left gives (0, 0, 80, 400)
					// and InputsInMargin gives (0, 0, 720, 400). Left and Right also set
					// s_dndSnapToX, which is cleared at the end.
					DanglingCellsArea oldDanglingCellsArea = Control.DanglingCellsArea;
					if (oldDanglingCellsArea != null && newArea.Value == PageArea.Left)
					{
						Control.DanglingCellsArea = new DanglingCellsArea(new Rectangle(0, oldDanglingCellsArea.Rectangle.Top, oldDanglingCellsArea.Rectangle.Left, oldDanglingCellsArea.Rectangle.Height), false);
						s_dndSnapToX = true;
					}
					else if (oldDanglingCellsArea != null && newArea.Value == PageArea.Right)
					{
						Control.DanglingCellsArea = new DanglingCellsArea(new Rectangle(oldDanglingCellsArea.Rectangle.Right, oldDanglingCellsArea.Rectangle.Top, this._pageSize.Width, oldDanglingCellsArea.Rectangle.Height), false);
						s_dndSnapToX = true;
					}
					else if (oldDanglingCellsArea != null && newArea.Value == PageArea.InputsInMargin)
					{
						Control.DanglingCellsArea = new DanglingCellsArea(new Rectangle(0, oldDanglingCellsArea.Rectangle.Top, oldDanglingCellsArea.Rectangle.Left + oldDanglingCellsArea.Rectangle.Width, oldDanglingCellsArea.Rectangle.Height), false);
					}
					else if (oldDanglingCellsArea != null && newArea.Value == PageArea.OutputsInMargin)
					{
						Control.DanglingCellsArea = new DanglingCellsArea(new Rectangle(oldDanglingCellsArea.Rectangle.Right - oldDanglingCellsArea.Rectangle.Width, oldDanglingCellsArea.Rectangle.Top, _pageSize.Width, oldDanglingCellsArea.Rectangle.Height), false);
					}

					DataObject data = new DataObject(dragCells);
					// When an online application is set, the drag data also carries the online
					// instance path joined by a dot with the first dragged text's local instance
					// path.
					if (infosOfDraggedItems.Count > 0 && Host.OnlineState.OnlineApplication != System.Guid.Empty)
					{
						string instancePath = string.Format("{0}.{1}", Host.OnlineState.InstancePath, infosOfDraggedItems[0].LocalInstancePath);
						data.SetData("AP_EditorExpressionData", instancePath);
					}

					// DoDragDrop returns only after the drop finishes, so the cleanup below runs
					// after the target has handled it.
					Control.DoDragDrop(data, DragDropEffects.Copy | DragDropEffects.Move);

					Control.SetDanglingCells(null, Point.Empty);

					// remove the original cells if they were dropped into another editor
					if (   s_dndEndDragObjectGuid != Guid.Empty
						&& s_dndBeginDragObjectGuid != s_dndEndDragObjectGuid
						&& this.Host.AttemptToModify())
					{
						Host.PerformAction(new RemoveAction(Host, removeItemIds.ToArray(), true, false), true, false, true);
					}
					Control.DanglingCellsArea = oldDanglingCellsArea;
					s_dndSnapToX = false;
					return;
				}
			}
			else
			{
				// Without the left button, any dangling cells shown on the control are cleared.
				Control.SetDanglingCells(null, Point.Empty);
			}
		}
		#endregion

		/// <summary>
		/// Page width, height and margin are in grid units, fall back to defaults when zero or
		/// negative, and are scaled by GridSize. For width 100, margin 10 and GridSize 8: Left is
		/// (0, 0, 80, h), Right is (720, 0, 80, h), InputsInMargin is (0, 0, 720, h),
		/// OutputsInMargin is (80, 0, 720, h) and None is (80, 0, 640, h). A null element or page
		/// gives an empty rectangle.
		/// </summary>
		internal System.Drawing.Rectangle GetMarginRect(PELTELOR.ElreVia.CFCObject.ICFCElement2 element,
			PELTELOR.ElreVia.CFCObject.PageArea area)
		{
			Rectangle rect = System.Drawing.Rectangle.Empty;

			if (element != null)
			{
				// the page the element is on
				PELTELOR.ElreVia.CFCObject.ICFCPage page = element.OwningPage;
				if (page != null)
				{
					int pageWidth = page.Bounds.Width;
					if (pageWidth <= 0)
						pageWidth = OptionsHelper.DefaultPageWidth;

					int pageHeight = page.Bounds.Height;
					if (pageHeight <= 0)
						pageHeight = OptionsHelper.DefaultPageHeight;

					int pageMarginWidth = page.MarginWidth;
					if (pageMarginWidth <= 0)
						pageMarginWidth = OptionsHelper.DefaultMarginWidth;

					pageWidth *= GridSize;
					pageHeight *= GridSize;
					pageMarginWidth *= GridSize;

					switch (area)
					{
						case PELTELOR.ElreVia.CFCObject.PageArea.Left:
							rect = new Rectangle(0, 0, pageMarginWidth, pageHeight);
							break;
						case PELTELOR.ElreVia.CFCObject.PageArea.Right:
							rect = new Rectangle(pageWidth - pageMarginWidth, 0, pageMarginWidth, pageHeight);
							break;
						case PELTELOR.ElreVia.CFCObject.PageArea.InputsInMargin:
							rect = new Rectangle(0, 0, pageMarginWidth + (pageWidth - 2 * pageMarginWidth), pageHeight);
							break;
						case PELTELOR.ElreVia.CFCObject.PageArea.OutputsInMargin:
							rect = new Rectangle(pageMarginWidth, 0, pageWidth - pageMarginWidth, pageHeight);
							break;
						case PELTELOR.ElreVia.CFCObject.PageArea.None:
						default:
							rect = new Rectangle(pageMarginWidth, 0, pageWidth - 2 * pageMarginWidth, pageHeight);
							break;
					}
				}
			}

			return rect;
		}

		private void OnMouseLeave(object sender, EventArgs e)
		{
			// Resets the tooltip, pointer position and front-window state that OnMouseMove sets.
			_toolTip.Hide(Control);
			_toolTipRectangle = Rectangle.Empty;
			_currentMousePosition = Point.Empty;
			_windowInFront = false;
		}

		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			// Ctrl+Left and Ctrl+Right select connected pins. The switch below still runs, but
			// without Shift it does nothing further, because navigation needs Ctrl and Alt to be
			// up.
			if (e.Control && e.KeyCode == Keys.Left)
			{
				SelectConnectedOutputPins();
			}
			else if (e.Control && e.KeyCode == Keys.Right)
			{
				SelectConnectedInputPins();
			}

			switch (e.KeyCode)
			{
				case Keys.Left:
				case Keys.Up:
				case Keys.Right:
				case Keys.Down:
					{
						// Shift+arrow moves the selected basic element cells by one grid step. The
						// union of their bounds is shifted first, and the move is performed only
						// if its left and top stay above 0. With GridSize 8, an element at x=8
						// cannot move left. An empty selection leaves an empty rectangle whose
						// shifted left or top is never positive, so nothing moves.
						if (e.Shift)
						{
							// left / right / up / down: move selected elements
							if (!Host.AttemptToModify())
								return;

							Point movement;
							switch (e.KeyCode)
							{
								case Keys.Left: movement = new Point(-1, 0); break;
								case Keys.Right: movement = new Point(1, 0); break;
								case Keys.Up: movement = new Point(0, -1); break;
								case Keys.Down: movement = new Point(0, 1); break;
								default: return;
							}

							Rectangle affectedRect = Rectangle.Empty;
							LList<long> changedItems = new LList<long>();
							foreach (GfxCell gfxcell in Control.SelectedCells)
							{
								if (gfxcell is CFCBasicElementCell)
								{
									if (affectedRect == Rectangle.Empty)
										affectedRect = gfxcell.AbsoluteBounds;
									else
										affectedRect = Rectangle.Union(affectedRect, gfxcell.AbsoluteBounds);

									changedItems.Add(((CFCBasicElementCell)gfxcell).ItemId);
								}
							}

							affectedRect.X += movement.X * GridSize;
							affectedRect.Y += movement.Y * GridSize;
							if (affectedRect.Left > 0 && affectedRect.Top > 0)
							{
								OnMoved(sender, new CFCItemsMovedEventArgs(changedItems.ToArray(), movement));
								Control.EnsureVisible(affectedRect);
							}
						}
						else if (!e.Alt && !e.Control)
						{
							// A plain arrow moves the selection to the neighbour of the first
							// selected cell. When nothing is selected, current is null.
							GfxCell current = Control.SelectedCells.Count > 0 ? Control.SelectedCells[0] : null;
							GfxCell next = null;
							switch (e.KeyCode)
							{
								case Keys.Left:
									next = Control.GetSelectableLeftNeighborCell(current);
									break;
								case Keys.Up:
									next = Control.GetSelectableTopNeighborCell(current);
									break;
								case Keys.Right:
									next = Control.GetSelectableRightNeighborCell(current);
									break;
								case Keys.Down:
									next = Control.GetSelectableBottomNeighborCell(current);
									break;
								default:
									break;
							}
							if (next != null)
							{
								// The neighbour replaces the whole selection.
								DeselectAll();
								next.Selected = true;
								Control.EnsureVisible(next);
							}
						}
					}

					// Arrow keys end here whether or not anything moved.
					return;

				default:
					break;
			}
		}

		private void OnKeyPress(object sender, KeyPressEventArgs e)
		{

			// Typing is ignored when the object cannot be modified, or for Escape (0x1B).
			if (Host.AttemptToModify() == false
				|| e.KeyChar == 0x1B)   // unfortunately, escape also sends a KeyPress event ...
				return;

			// check if we have one pin or a single free text to modify
			ICFCPin pin = null;
			ICFCText freeText = null;

			// More than one text or more than one pin ends the method. One text together with one
			// pin is allowed, and a modifiable text takes precedence.
			foreach (long item in SelectedItems)
			{
				ICFCItem itemObj = Host.ImplementationObject.Find(item);
				Debug.Assert(itemObj != null);

				if (itemObj is ICFCText)
				{
					if(freeText == null)
						freeText = (ICFCText)itemObj;
					else
						return; // selection is not a single, modifiable item
				}
				
				if (itemObj is ICFCPin)
				{
					if(pin == null)
						pin = (ICFCPin)itemObj;
					else
						return; // selection is not a single, modifiable item
				}
			}

			if(freeText != null && freeText.Modifiable)
			{
				CFCTextCell cell = GetCellForItem(freeText.Id) as CFCTextCell;
				Debug.Assert(cell != null);
				// The typed character becomes the first input of the inline text edit.
				cell.BeginEdit(e.KeyChar);
				return;
			}
			if(pin != null)
			{
				// Otherwise the character is passed to ConnectOnType for the single selected pin.
				ConnectOnType(pin, e.KeyChar, null);
			}
		}
	}
}
