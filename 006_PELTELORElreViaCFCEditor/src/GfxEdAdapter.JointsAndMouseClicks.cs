/*
 * Renders the line pieces, joints and control points of routed connections, one grid cell at a
 * time, keeps inline-monitoring watch boxes placed next to their cells, widens selections to whole
 * element groups, and handles mouse clicks on the canvas. A left press either inserts the selected
 * toolbox item, after a per-type check of where that item may go, or runs "Go to definition" on a
 * double-clicked box. Right clicks and mouse-ups select the connections at the clicked grid cell
 * through the routing table, and that can pull in whole groups through SelectGroup. A mouse-up
 * also unlocks padlocked connections, commits a dragged rubber line and reacts to the explicit
 * routing button. State shared across these handlers includes _lineSegment, _dragLimitRect,
 * _nSelectedGroup, _bDuringSelectionChanged and _selectedUnroutableConnnections.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.ControlsContrib.CommandBar;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.CFCEditor
{
    partial class GfxEdAdapter : ICFCViewModel, IDisposable
    {
        /// <summary>
        /// Draws one grid cell of a connection as up to four half-lines from the cell centre to the
        /// middle of each edge; a null pen means no line on that side. For example, with GridSize
        /// 10 and the cell at pixel (100,50), the centre is (105,55), left (100,55), top (105,50),
        /// right (110,55) and bottom (105,60). GridSize / 2 is integer division, so an odd grid
        /// size puts the centre off by half a pixel.
        /// </summary>
        private void DrawConnection(Graphics g, Point point, Pen leftPen, Pen topPen, Pen rightPen, Pen bottomPen, bool joint, bool controlPoint, bool bDrawControlPointUnconditionally)
        {
            // With no pen at all the method also draws no joint and no control point.
            if (leftPen == null && topPen == null && rightPen == null && bottomPen == null)
                return;
            Point PointInPixel = GridToPixel(point);
            Point LeftPoint = new Point(PointInPixel.X, PointInPixel.Y + GridSize / 2);
            Point TopPoint = new Point(PointInPixel.X + GridSize / 2, PointInPixel.Y);
            Point RightPoint = new Point(PointInPixel.X + GridSize, PointInPixel.Y + GridSize / 2);
            Point BottomPoint = new Point(PointInPixel.X + GridSize / 2, PointInPixel.Y + GridSize);
            Point CenterPoint = new Point(PointInPixel.X + GridSize / 2, PointInPixel.Y + GridSize / 2);
            // Collects the pens actually used, so the joint colour and the control-point choice
            // below can be made from what was drawn.
            LList<Pen> PenList = new LList<Pen>();
            #region Drawing the pins of the connections
            if (leftPen != null)
            {
                g.DrawLine(leftPen, CenterPoint, LeftPoint);
                PenList.Add(leftPen);
            }
            if (topPen != null)
            {
                g.DrawLine(topPen, CenterPoint, TopPoint);
                PenList.Add(topPen);
            }
            if (rightPen != null)
            {
                g.DrawLine(rightPen, CenterPoint, RightPoint);
                PenList.Add(rightPen);
            }
            if (bottomPen != null)
            {
                g.DrawLine(bottomPen, CenterPoint, BottomPoint);
                PenList.Add(bottomPen);
            }
            #endregion
            #region Drawing the joints
            if (joint)
            {
                // During inline monitoring a joint becomes a 12x12 disc in the BOOL monitoring
                // colour; otherwise it is a 4x4 black dot. Contains uses Pen equality, which
                // System.Drawing.Pen does not override, so only the exact pen objects from Common
                // match here.
                if (InlineMonitoring != null)
                {
                    // The 12x12 rectangle is offset by 6 on both axes so it is centred on the cell
                    // centre.
                    Rectangle JointRectangle = new Rectangle(CenterPoint.X - 6, CenterPoint.Y - 6, 12, 12);
                    // Paint the joint BLUE, if the connection is FALSE, and RED if it's TRUE / only when a monitoring line is about to be selected
                    if (PenList.Contains(Common.PEN_MONITORING_BOOL_FALSE))
                    {
                        g.FillEllipse(Common.PEN_MONITORING_BOOL_FALSE.Brush, JointRectangle);
                    }
                    else if (PenList.Contains(Common.PEN_MONITORING_BOOL_TRUE))
                    {
                        g.FillEllipse(Common.PEN_MONITORING_BOOL_TRUE.Brush, JointRectangle);
                    }
                    else
                    {
                        // Monitoring is active but the wire is not one of the two BOOL pens, so
                        // the plain small dot is drawn.
                        g.FillEllipse(Brushes.Black, CenterPoint.X - 2 , CenterPoint.Y - 2, 4, 4);
                    }
                }
                else
                {
                    g.FillEllipse(Brushes.Black, CenterPoint.X - 2, CenterPoint.Y - 2, 4, 4);
                }
            }
            #endregion
            #region Drawing Control Point
            // The unconditional flag skips every selection test below and always draws the control
            // point.
            if (controlPoint && bDrawControlPointUnconditionally)
            {
                DrawControlPoint(g, CenterPoint); //For Monitoring, to paint the control point everytime
            }
            else if (controlPoint)
            {
                // A selected wire is recognised by the colour and width of its pen, not by the pen
                // object, so any pen that looks like PEN_SELECTEDCONNECTION counts.
                if (PenList.Any(p => p.Color == Common.PEN_SELECTEDCONNECTION.Color && p.Width == Common.PEN_SELECTEDCONNECTION.Width))
                {
                    DrawControlPoint(g, CenterPoint);
                }
                else if (_lineSegment != null && _lineSegment.StartPoint.X == point.X && _lineSegment.StartPoint.Y == point.Y)
                {
                    DrawControlPoint(g, CenterPoint);
                }
                else if (_lineSegment != null && _lineSegment.EndPoint.X == point.X && _lineSegment.EndPoint.Y == point.Y)
                {
                    DrawControlPoint(g, CenterPoint);
                }
            }
            #endregion
        }
        /// <summary>
        /// Draws an 8x8 orange disc with a black outline, centred on the given pixel point. The
        /// fill comes after the outline and paints over its inner half.
        /// </summary>
        private void DrawControlPoint(Graphics g, Point ptCenter)
        {
            g.DrawEllipse(Pens.Black, ptCenter.X - 4, ptCenter.Y - 4, 8, 8);
            g.FillEllipse(Brushes.Orange, ptCenter.X - 4, ptCenter.Y - 4, 8, 8);
        }
        
        /// <summary>
        /// This overload uses the same cell geometry, but when collision is true it draws every
        /// side that has a pen with collisionPen instead. It has no early return, joints are always
        /// the small black dot, and no control point is drawn.
        /// </summary>
        private void DrawConnection(Graphics g, Point point, Pen leftPen, Pen topPen, Pen rightPen, Pen bottomPen, bool joint, Pen collisionPen, bool collision)
        {
            Point PointInPixel = GridToPixel(point);
            Point LeftPoint = new Point(PointInPixel.X, PointInPixel.Y + GridSize / 2);
            Point TopPoint = new Point(PointInPixel.X + GridSize / 2, PointInPixel.Y);
            Point RightPoint = new Point(PointInPixel.X + GridSize, PointInPixel.Y + GridSize / 2);
            Point BottomPoint = new Point(PointInPixel.X + GridSize / 2, PointInPixel.Y + GridSize);
            Point CenterPoint = new Point(PointInPixel.X + GridSize / 2, PointInPixel.Y + GridSize / 2);

            if (collision)
            {
                if (leftPen != null)
                    g.DrawLine(collisionPen, CenterPoint, LeftPoint);
                if (topPen != null)
                    g.DrawLine(collisionPen, CenterPoint, TopPoint);
                if (rightPen != null)
                    g.DrawLine(collisionPen, CenterPoint, RightPoint);
                if (bottomPen != null)
                    g.DrawLine(collisionPen, CenterPoint, BottomPoint);
            }
            else
            {
                if (leftPen != null)
                    g.DrawLine(leftPen, CenterPoint, LeftPoint);
                if (topPen != null)
                    g.DrawLine(topPen, CenterPoint, TopPoint);
                if (rightPen != null)
                    g.DrawLine(rightPen, CenterPoint, RightPoint);
                if (bottomPen != null)
                    g.DrawLine(bottomPen, CenterPoint, BottomPoint);
            }
            if (joint)
                g.FillEllipse(Brushes.Black, CenterPoint.X - 2, CenterPoint.Y - 2, 4, 4);
        }

		/// <summary>
		/// Places a watch box beside the cell of its item. An empty size only triggers a repaint.
		/// Text cells are placed relative to their parent's absolute location: input texts go to
		/// the left of the parent and other texts to the right of the text cell. Example: with
		/// GridSize 10, parent at (200,100), cell.Top 20, cell.Right 30 and a 40x12 box, an input
		/// text gives (160,116) and any other text gives (231,116).
		/// </summary>
		private void OnInlineMonitoringChanged(object sender, InlineMonitoringEventArgs e)
		{
			if (e.WatchBox.Size == Size.Empty)
			{
				Control.Repaint();
				return;
			}
			ICFCItem item = e.WatchBox.Item;
			Debug.Assert(item != null);
			GfxCell cell = GetCellForItem(item.Id);
			Rectangle newBox = Rectangle.Empty;
			// Without a cell the method returns without repainting.
			if (cell == null)
			{
				return;
			}
			if (cell is CFCTextCell)
			{
                GfxCell parent = ((CFCTextCell)cell).Parent;
				// If the text cell has no parent, newBox stays Rectangle.Empty and the watch box
				// moves to (0,0).
				if(parent != null)
				{
					if(item.OwningList != null && item.OwningList.Owner != null && item.OwningList.Owner is ICFCElement && Common.IsElementTextInputText((ICFCElement)item.OwningList.Owner, item))
					{
						newBox = new Rectangle(parent.AbsoluteLocation.X - e.WatchBox.Size.Width, parent.AbsoluteLocation.Y + cell.Top - (GridSize / 2) + 1, e.WatchBox.Size.Width, e.WatchBox.Size.Height);
					}
					else
					{
						newBox = new Rectangle(parent.AbsoluteLocation.X + cell.Right + 1, parent.AbsoluteLocation.Y + cell.Top - (GridSize / 2) + 1, e.WatchBox.Size.Width, e.WatchBox.Size.Height);
					}
				}
			}
			else
			{
				// Cells that are not text cells use their own Right and Top directly, one pixel
				// right of the cell and half a grid above its top.
				newBox = new Rectangle(cell.Right + 1, cell.Top - (GridSize / 2) + 1, e.WatchBox.Size.Width, e.WatchBox.Size.Height);
			}
			e.WatchBox.Location = newBox.Location;
			newBox = Control.RectangleToControl(newBox);

			// Invalidate marks the whole control as dirty, and Repaint then draws it with the
			// watch box at its new location.
			Control.Invalidate();
			Control.Repaint();
		}
		/// <summary>
		/// Refreshes group selection and the selection cache, then reports the new selection to the
		/// host. _bDuringSelectionChanged blocks the group logic while SelectGroup itself changes
		/// cell selection, in case that raises this event again.
		/// </summary>
		private void OnSelectionChanged(object sender, EventArgs e)
		{
            var cells = Control.SelectedCells;
			try
			{
				#region Handling of grouped elements with multi selection
				if (!_bDuringSelectionChanged && !Control.DuringMultiSelection && !Control.Disposing)
				{
					// If an element is part of an element group, select the complete group
					if (cells != null && cells.Count > 0 &&
						Host.ImplementationObject.Items.Cast<ICFCItem5>().Any(p => p != null && p.IsPartOfAGroup))
					{ // Only if any of the items is part of an element group
						// The flag is set before the loop and cleared after it, or in the catch,
						// so the group logic never stays disabled.
						_bDuringSelectionChanged = true;
						foreach (GfxCell cell in cells)
						{
							// Each selected cell is cast to CFCCell to get its item id. A pin's
							// item decides groups through its connections, and any other item
							// decides them through its root cell.
							ICFCPin pin = Host.ImplementationObject.Find(((CFCCell)cell).ItemId) as ICFCPin;
							if (pin != null)
							{ // A pin has been selected --> display all connections to that pin
                                // For a selected pin, the group of each grouped connection
                                // attached to it is selected.
                                foreach (ICFCConnection connection in Common.GetAssociatedConnections(Host.ImplementationObject, pin))
								{
                                    if (connection is ICFCItem5 && ((ICFCItem5)connection).IsPartOfAGroup)
                                	{
                                		SelectGroup(((ICFCItem5)connection).ElementGroupId);
                                	}
                                }
							}
							else
							{
                                // Walks up to the topmost cell, so a text inside a box decides by
                                // the box's group and not by the text's own item.
                                GfxCell parentCell = (cell.Parent != null ? cell.Parent : cell);
                                while (parentCell != null)
                                {
                                    if (parentCell.Parent == null) break;
                                    parentCell = parentCell.Parent;
                                }
                                if (parentCell != null && parentCell is CFCCell)
                                {
                                    ICFCItem5 item5 = Host.ImplementationObject.Find(((CFCCell)parentCell).ItemId) as ICFCItem5;
                                    if (item5 != null && item5.IsPartOfAGroup)
                                    {
                                        SelectGroup(item5.ElementGroupId);
                                    }
                                    else
                                    {
                                        // Cells are processed in order, so the last cell decides
                                        // whether _nSelectedGroup ends up set by SelectGroup or
                                        // cleared here.
                                        _nSelectedGroup = null;
                                    }
                                }
                                else
                                {
                                    _nSelectedGroup = null;
                                }
							}
						}
					}
					else
					{
						_nSelectedGroup = null;
					}
					_bDuringSelectionChanged = false;
					Control.Repaint();
				}
				#endregion
				// Cleared on every call so that SelectedItems is computed again for the new
				// selection.
				_cachedSelection = null; // speeds up getting the SelectedItems if the selection has not yet changed
			}
			catch (System.Exception)
			{
				// Any exception in the group handling only resets the re-entry flag. The host is
				// still notified below.
				_bDuringSelectionChanged = false;
			}
			// While select-all is running, the host is not notified for each change.
			if (!_bDuringSelectAll)
				Host.RaiseSelectionChanged(new CFCSelectionChangedEventArgs(this.SelectedItems));
		}
        /// <summary>
        /// Selects all items with a specified group id.
        /// </summary>
        /// <param name="groupId">The id of the group.</param>
        public void SelectGroup(Guid? groupId)
        {
            // A null group id does nothing and leaves _nSelectedGroup unchanged. Items whose
            // ElementGroupId is null never match, because groupId has a value here.
            if (groupId.HasValue)
			{
            	_nSelectedGroup = groupId.Value;
                var allSelectedItems = Host.ImplementationObject.Items.OfType<ICFCItem5>().Where(item => item.ElementGroupId == groupId);
                // Count() runs the query once, and the foreach runs it again. The selection
                // changes are bracketed by Begin/EndMultiSelection.
                if (allSelectedItems != null && allSelectedItems.Count() > 0)
				{
                    Control.BeginMultiSelection();
                    foreach (ICFCItem5 item in allSelectedItems)
					{
	                    // Grouped items with no cell in the view are skipped.
	                    GfxCell cell = GetCellForItem(item.Id);
	                    if (cell != null)
	                    	cell.Selected = true;
					}
                    Control.EndMultiSelection();
				}
			}
        }
		/// <summary>
		/// Inserts a ne object at a specific point or selects a connection
		/// </summary>
		private void OnMouseDown(object sender, MouseEventArgs e)
		{
            // In read-only mode every mouse press is ignored, both inserts and right-click menus.
            if (ReadOnly)
                return;
            switch (e.Button)
            {
                case MouseButtons.Left:
                    {
                        Point PointInPixelLeftMouseClick = new Point(e.X, e.Y);
                        Point PointInCanvasLeftMouseClick = Control.PointToCanvas(PointInPixelLeftMouseClick);
                        GfxCell cell = Control.GetCellAt(PointInCanvasLeftMouseClick);
                        if (cell != null)
                        {
                            // A cell was hit, so a rectangle the size of the system drag size is
                            // centred on the press. For example, a 4x4 drag size at (50,50) gives
                            // (48,48,4,4). OnMouseUp clears it again.
                            _dragLimitRect = new Rectangle(e.X - SystemInformation.DragSize.Width / 2, e.Y - SystemInformation.DragSize.Height / 2, SystemInformation.DragSize.Width, SystemInformation.DragSize.Height);
                        }
                        else
                        {
                            _dragLimitRect = Rectangle.Empty;
                        }

                        ItemType newType = Host.SelectedToolBoxItem;
                        // With the pointer or no tool, only the double-click handling below
                        // applies and nothing is inserted.
                        if (newType == ItemType.None || newType == ItemType.Pointer)
                        {
                            // A double click on a box executes "Go to definition" on its type text
                            if (e.Clicks > 1 && SelectedItems.Length > 0)
                            {
                                long selectedId = SelectedItems[0];
                                GfxCell selectedCell = GetCellForItem(selectedId);
                                if (selectedCell is CFCBoxElementCell)
                                {
                                    ICFCElement element = Host.ImplementationObject.Find(selectedId) as ICFCElement;
                                    if (element != null)
                                    {
                                        // The type text is taken from the index right after all
                                        // input and output texts. For example, 2 inputs and 1
                                        // output give Texts[3].
                                        ICFCText typeText = element.Texts[element.Inputs.Count + element.Outputs.Count] as ICFCText;
                                        CFCTextCell textCell = GetCellForItem(typeText.Id) as CFCTextCell;
                                        if (textCell != null)
                                        {
                                            // The type text is selected only while the command
                                            // runs, so "Go to definition" acts on it, and then the
                                            // box selection is restored.
                                            selectedCell.Selected = false;
                                            textCell.Selected = true;
                                            ICommandManager2 commandManager = APEnvironment.Engine.CommandManager as ICommandManager2;
                                            if (commandManager != null && commandManager.GetCommand(Common.GUID_GOTODEFINITIONCOMMAND) != null)
                                            {
                                                commandManager.ExecuteStandardCommand(Common.GUID_GOTODEFINITIONCOMMAND, false);
                                            }
                                            textCell.Selected = false;
                                            selectedCell.Selected = true;
                                        }
                                    }
                                }
                            }
                            break;
                        }
                        // Decides, per toolbox item type, whether the press position allows an
                        // insert. Most types need empty canvas outside the dangling-cells area.
                        // Contact and Coil instead need a hit cell, and types not listed are
                        // refused.
                        bool allowInsert = false;
                        switch (newType)
                        {
                            case ItemType.InputPin:
                            case ItemType.OutputPin:
                            case ItemType.Box:
                            case ItemType.InputConstant:
                            case ItemType.OutputConnection:
                            case ItemType.Annotation:
                            case ItemType.Jump:
                            case ItemType.Return:
                            case ItemType.Custom:
                                {
                                    if (cell == null)
                                    {
                                        if (Control.DanglingCellsArea == null || !Control.DanglingCellsArea.Rectangle.Contains(PointInCanvasLeftMouseClick))
                                        {
                                            allowInsert = true;
                                        }
                                    }
                                    break;
                                }
                            case ItemType.Step:
                                {
                                    if (cell == null)
                                    {
                                        // Not allowed within the PageNumberArea, the DanglingCellsArea or the top-left corner of the editor
                                        if (Control.DanglingCellsArea == null || !Control.DanglingCellsArea.Rectangle.Contains(PointInCanvasLeftMouseClick))
                                        {	// No DanglingCellsArea element found or no found one is hit
                                            // Step also excludes a strip _pageMarginWidth wide
                                            // starting at x=0, as tall as the dangling-cells area.
                                            // For example, area Top 500, Height 100 and a 40
                                            // margin give (0,500,40,100).
                                            if (Control.DanglingCellsArea == null || !new Rectangle(0, Control.DanglingCellsArea.Rectangle.Top, _pageMarginWidth, Control.DanglingCellsArea.Rectangle.Height).Contains(PointInCanvasLeftMouseClick))
                                            {	// Not the PageNumberArea
                                                allowInsert = true;
                                            }
                                        }
                                    }
                                    break;
                                }
                            case ItemType.OutputConstant:
                                {
                                    if (cell == null)
                                    {
                                        // Not allowed within the PageNumberArea, the DanglingCellsArea or the top-left corner of the editor
                                        if (Control.DanglingCellsArea == null || !Control.DanglingCellsArea.Rectangle.Contains(PointInCanvasLeftMouseClick))
                                        {	// No DanglingCellsArea element found or no found one is hit
                                            // OutputConstant excludes a strip of the same size
                                            // that starts at the right edge of the dangling-cells
                                            // area instead of at x=0.
                                            if (Control.DanglingCellsArea == null || !new Rectangle(Control.DanglingCellsArea.Rectangle.Right, Control.DanglingCellsArea.Rectangle.Top, _pageMarginWidth, Control.DanglingCellsArea.Rectangle.Height).Contains(PointInCanvasLeftMouseClick))
                                            {	// Not the PageNumberArea
                                                allowInsert = true;
                                            }
                                        }
                                    }
                                    break;
                                }
                            case ItemType.Label:
                                {
                                    if (cell == null)
                                    {
                                        if (Control.DanglingCellsArea == null || !Control.DanglingCellsArea.Rectangle.Contains(PointInCanvasLeftMouseClick))
                                        {	// No DanglingCellsArea element found or no found one is hit
                                            // Label uses the same right-side strip as
                                            // OutputConstant.
                                            if (Control.DanglingCellsArea == null || !new Rectangle(Control.DanglingCellsArea.Rectangle.Right, Control.DanglingCellsArea.Rectangle.Top, _pageMarginWidth, Control.DanglingCellsArea.Rectangle.Height).Contains(PointInCanvasLeftMouseClick))
                                            {	// Not the PageNumberArea
                                                allowInsert = true;
                                            }
                                        }
                                    }
                                    break;
                                }
                            case ItemType.InputMethod:
                                {
                                    if (cell == null)
                                    {
                                        // Not allowed within the PageNumberArea, the DanglingCellsArea or the top-left corner of the editor
                                        if (Control.DanglingCellsArea == null || !Control.DanglingCellsArea.Rectangle.Contains(PointInCanvasLeftMouseClick))
                                        {	// No DanglingCellsArea element found or no found one is hit
                                            // InputMethod excludes the left strip, as Step does.
                                            if (Control.DanglingCellsArea == null || !new Rectangle(0, Control.DanglingCellsArea.Rectangle.Top, _pageMarginWidth, Control.DanglingCellsArea.Rectangle.Height).Contains(PointInCanvasLeftMouseClick))
                                            {	// Not the PageNumberArea
                                                allowInsert = true;
                                            }
                                        }
                                    }
                                    break;
                                }
                            case ItemType.Contact:
                            case ItemType.Coil:
                                {
                                    // Contact and Coil are only inserted onto an existing cell,
                                    // the opposite of every other type.
                                    if (cell != null)
                                    {
                                        allowInsert = true;
                                    }
                                    break;
                                }
                            default:
                                {
                                    break;
                                }
                        }
                        // This early return comes before SelectPointerTool, so a refused insert
                        // keeps the toolbox item selected.
                        if (!allowInsert)
                            return; // do nothing, no change
                        long? newId = null;
                        ICFCText text;
                        if (newType == ItemType.Custom)
                        {
                            // When no custom toolbox item is selected, newId stays null and only
                            // the pointer tool is reselected below.
                            ICFCCustomToolBoxItem item = Host.SelectedCustomToolBoxItem;
                            if (item != null)
                            {
								// Bug 27509
								PointInPixelLeftMouseClick.X += this.GridSize; // SINCE THE DECREMENTATION OF THE LEFT MOST COORDINATE
                                // The custom insert gets the shifted pixel point, while the
                                // standard insert below gets the raw press position.
                                newId = InsertNewCustomObject(item, PointInPixelLeftMouseClick, out text);
                            }
                        }
                        else
                        {
                            newId = InsertNewObject(newType, new Point(e.X, e.Y), out text, "???");
                        }
                        if (newId != null)
                        {
                            SelectAndFocusNewlyInsertedId((long)newId);
                        }
                        // Reached after every allowed insert attempt, even one that produced no
                        // id, so the pointer tool becomes active again.
                        Host.SelectPointerTool();                        
                        break;
                    }
                case MouseButtons.Right:
                    // The grid position is kept in _mousePosition, and connections there are
                    // selected before the context menu opens, so the menu works on that selection.
                    Point pointRightMouseClick = new Point(e.X, e.Y);
                    Point pointInCanvas = Control.PointToCanvas(pointRightMouseClick);
                    Point pointGrid = PixelToGrid(pointInCanvas);
                    _mousePosition = pointGrid;
                    SelectConnection(pointGrid);
                    APEnvironment.Engine.Frame.DisplayContextMenu(Guid.Empty, null, null, Control, pointRightMouseClick);
                    break;
            }
		}
		
		/// <summary>
		/// Collects all attached connections at the point grid point and selects them. In addition, the connected elements are selected.
		/// </summary>
		/// <param name="pointGrid">An object is expected at the given point</param>
		public void SelectConnection(Point pointGrid)
		{
			// Selects the destination pin cells of the connections routed through this grid cell,
			// plus their groups, then the unroutable connections that pass near the point.
			IEnumerable<long> ids = _routingTable.GetConnectionIds(pointGrid.X, pointGrid.Y);
			
			if (ids != null && ids.Count() > 0)
			{
				Control.BeginMultiSelection();
				foreach (long id in ids)
				{
					ICFCItem5 item = Host.GetReducedImplementationObject(false).Find(id) as ICFCItem5;
					if (item != null && item is ICFCConnection)
					{	// e.DestinationPinId for connections
                        // The destination pin is selected only when the press hit no cell, so
                        // clicking a cell does not also select the far end of its wires.
                        GfxCell cellClickedOn = Control.GetCellAt(GridToPixel(pointGrid));
						GfxCell cellDest = GetCellForItem((item as ICFCConnection).DestinationPinId);
                        // cellClickedOn == null --> If you click on any cell, this cell shouldn't be selected
						if (cellClickedOn == null && cellDest != null && !cellDest.Selected)
						{
							cellDest.Selected = true;	// Single click here just immediately selects the cell, which shall be selected
						}
					}
					// Grouped connections also select every member of their group.
					if (item != null && item.IsPartOfAGroup)
					{
						SelectGroup(item.ElementGroupId);
					}
				}
				Control.EndMultiSelection();
			}
            // Without Ctrl the set of selected unroutable connections is rebuilt. With Ctrl held,
            // new hits are added to the previous ones.
            if (!System.Windows.Forms.Control.ModifierKeys.HasFlag(Keys.Control))
            {
                _selectedUnroutableConnnections.Clear();
            }
            foreach (IUnroutableConnection connection in _routingTable.UnroutableConnections)
			{
                // An unroutable connection is a straight start-to-end line; it is hit when the
                // point lies within 0.5 grid units of it, and its end cell is then selected as
                // well.
                if (Common.IsOnLine(connection.StartPoint, connection.EndPoint, pointGrid, 0.5f))
				{
                    _selectedUnroutableConnnections.Add(connection.ConnectionId);
					GfxCell cellTarget = Control.GetCellAt(GridToPixel(connection.EndPoint));
					if (cellTarget != null && !cellTarget.Selected)
					{
						cellTarget.Selected = true;	// Single click here just immediately selects the cell, which shall be selected
					}
				}
			}
		}
		private void OnMouseUp(object sender, MouseEventArgs e)
        {
            // The drag-limit rectangle from OnMouseDown is only valid while the button is down.
            _dragLimitRect = Rectangle.Empty;
			Point pointInPixel = new Point(e.X, e.Y);
			Point pointInCanvas = Control.PointToCanvas(pointInPixel);
			Point pointGrid = PixelToGrid(pointInCanvas);
			WatchBox watchBox = null;
			if (InlineMonitoring != null)
			{
				watchBox = InlineMonitoring.GetWatchBoxAt(pointInCanvas);
			}
			// Pixel, canvas and grid positions are derived once. Releasing the button over a watch
			// box selects nothing.
			if(watchBox == null && !this.Control.ZoomControlsContain(e.Location)) // Select connection only if the mouse is not over the watchbox, NEXT: also not over zoom control, since it interferes with usage
			{
				SelectConnection(pointGrid);
            }
            // Unlock padlocked connections if required....
            try
            {
                // The padlock rectangles are compared with the client pixel position, not with the
                // canvas point. A hit on the padlock of either pin of a selected connection
                // unlocks connections, and only when the host is a CFCEditor.
                var connections = GetSelectedConnectionIds();
                foreach (long connectionId in connections)
                {
                    ICFCConnection connection = Host.ImplementationObject.Find(connectionId) as ICFCConnection;
                    if (connection != null)
                    {
                        CFCPinCell pc1 = _cells[connection.SourcePinId] as CFCPinCell;
                        if (pc1 != null)
                        {
                            if (pc1.PadLockRectangle.Contains(pointInPixel))
                            {
                                if (Host is CFCEditor) ((CFCEditor)Host).UnlockConnections();
                            }
                        }
                        CFCPinCell pc2 = _cells[connection.DestinationPinId] as CFCPinCell;
                        if (pc2 != null)
                        {
                            if (pc2.PadLockRectangle.Contains(pointInPixel))
                            {
                                if (Host is CFCEditor) ((CFCEditor)Host).UnlockConnections();
                            }
                        }
                    }
                }
            }
            catch 
            { 
                // Exception maybe thrown if a base lib is selected
            }
			// A dragged rubber line is committed only if the host allows modification. The
			// connections already at the segment's end point are attached first, so the move
			// action can reroute them.
			if (_lineSegment != null && _bPaintRubberline && Host.AttemptToModify())
			{
				ICFCRoutingImplementationObject routingInfo = Host.RoutingImplementationObject;
                var connectionIds = _routingTable.GetConnectionIds(_lineSegment.EndPoint.X, _lineSegment.EndPoint.Y);
				_lineSegment.ExistingConnections = Common.GetRoutingConnectionsByConnectionIds(connectionIds, Host);
				MoveConnectionLineAction action = new MoveConnectionLineAction(Host, _lineSegment,
					routingInfo, pointGrid,
					_routingTable, this);
				// The action runs only when neither the start nor the end point equals the
				// action's new value. The source and destination pins of every affected connection
				// are then redrawn.
				if (!_lineSegment.StartPoint.Equals(action.NewStartpoint) && !_lineSegment.EndPoint.Equals(action.NewEndpoint))
				{
					Host.PerformAction(action, true, false, true);
					foreach (ICFCRoutingConnection connection in _lineSegment.ExistingConnections)
					{
						ICFCConnection cfcConnection = routingInfo.Find(connection.ConnectionId) as ICFCConnection;
						if (cfcConnection != null)
						{
							Invalidate(cfcConnection.SourcePinId, false);
							Invalidate(cfcConnection.DestinationPinId, false);
						}
					}
				}
			}
			// The routing button works only outside inline monitoring and only while it is
			// painted. It is tested against the current mouse position converted to client
			// coordinates, not against e.Location.
			if (this.InlineMonitoring == null && PaintRoutingButton)
			{
				Point ptMouseScreen = System.Windows.Forms.Control.MousePosition;
				Point ptMouseControl = this.Control.PointToClient(ptMouseScreen);
				if (e.Button == MouseButtons.Left)
				{
					if (ExplicitRoutingButtonBounds.Contains(ptMouseControl) && Host.AttemptToModify())
					{
						// A single click in automatic advice mode, with advanced routing advice
						// off, opens a menu built with the number of colliding connections. In
						// user advice mode, or automatic mode with that option on, explicit
						// routing runs only after the user confirms.
						if (e.Clicks == 1)
						{
                            if (Host.AdviseRoutingMode == AdviseToRoutingMode.AdviseToAutomatic && !OptionsHelper.AdviseAdvancedRouting)
                            {
								_routingContextMenu = CreateAutoRoutingContextMenu(this._routingTable.GetCollisionConnectionIds().Count());

								if (_routingContextMenu != null)
								{
									this._routingContextMenu.Show(this.Control, this.Control.PointToClient(ptMouseScreen));
									return;
								}
							}
							else if ((Host.AdviseRoutingMode == AdviseToRoutingMode.AdviseUser || 
                                (Host.AdviseRoutingMode == AdviseToRoutingMode.AdviseToAutomatic && OptionsHelper.AdviseAdvancedRouting)) && Common.CheckUserForAdvancedRoutingExplicit())
							{
								DoExplictRouting();
								return;
							}
						}
						else // e.Clicks > 1
						{
							// A double click routes explicitly right away, without the advice-mode
							// checks or the confirmation.
							DoExplictRouting();
						}
					}
				}
			}
		}

    }
}
