/*
 * Paints two extra layers of the CFC graphics editor. OnAdditionalPaintBelow draws the page
 * background, side margins and grid dots. OnAdditionalPaint draws on top: routed connections cell
 * by cell from _routingTable with selection and collision shadows, a rubber line while a segment
 * is dragged, inline-monitoring watch boxes, unroutable connections as straight lines,
 * page-selection messages and padlocks for locked connections. Both loop over the paint clip
 * rectangle in grid units, converting with PixelToGrid and GridToPixel. Pens come from
 * GetPenForConnection, and the connection colour table behind it is refilled on the first paint
 * after _bRefreshColors is set.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using System.Linq;
using System.Diagnostics;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.CFCObject;
using System.Security.Permissions;


namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// EditorAdapter for gfxed.
	/// </summary>
	internal partial class GfxEdAdapter : ICFCViewModel, IDisposable
	{
        /// <summary>
        /// Top paint pass. Its steps run in a fixed order: the colour table refresh, then
        /// connections, rubber line, watch boxes, unroutable lines, the page text and padlocks, so
        /// each later step draws over the earlier ones.
        /// </summary>
        private void OnAdditionalPaint(object sender, PaintEventArgs e)
        {
            //detect visible canvas rect
            Rectangle visibleCanvas = this.Control.RectangleToCanvas(this.Control.Bounds);

            IReducedImplementationObject ro = this.Host.GetReducedImplementationObject(false);

            if (visibleCanvas != _lastVisibleCanvas)
            {
                _lastVisibleCanvas = visibleCanvas;
            }

            // A refresh only refills colours for the page connections inside the visible canvas,
            // then clears the flag so later paints reuse the table.
            if (_bRefreshColors == true)
            {
                RefillConnectionColorTable(Common.GetPageConnections(this, visibleCanvas), true);
                _scrollTime = null;
                _bRefreshColors = false;
            }
            // Computed once per paint, because every grid cell below and the padlock step need it.
            LHashSet<long> selectedIds = GetSelectedConnectionIds();

            if (_routingTable != null)
            {
                IEnumerable<long> collisionIds = _routingTable.GetCollisionConnectionIds();

                LList<ICFCMonitoringConnection> monitoredConnections = this.InlineMonitoring != null ? this.InlineMonitoring.MonitoredConnections : new LList<ICFCMonitoringConnection>();

                // The loops run one grid cell beyond the clip rectangle on every side, so shadows
                // and line ends of neighbouring cells that reach into the invalid area are
                // repainted too.
                Rectangle clippingRect = PixelToGrid(e.ClipRectangle);
                for (int i = clippingRect.Left - 1; i <= clippingRect.Left + clippingRect.Width + 1; i++)
                {
                    for (int j = clippingRect.Top - 1; j <= clippingRect.Top + clippingRect.Height + 1; j++)
                    {
                        // Only those connections on this cell's four sides that take part in a
                        // collision; GetShadowColor tests against this list, so a collision shadow
                        // shows only where a colliding connection actually passes.
                        LList<long> shadowIds = new LList<long>();

                        IEnumerable<long> ids = _routingTable.GetLeftConnectionIds(i, j);
                        shadowIds.AddRange(from p in ids where collisionIds.Contains(p) select p);

                        ids = _routingTable.GetTopConnectionIds(i, j);
                        shadowIds.AddRange(from p in ids where collisionIds.Contains(p) select p);

                        ids = _routingTable.GetRightConnectionIds(i, j);
                        shadowIds.AddRange(from p in ids where collisionIds.Contains(p) select p);

                        ids = _routingTable.GetBottomConnectionIds(i, j);
                        shadowIds.AddRange(from p in ids where collisionIds.Contains(p) select p);

                        bool joint = _routingTable.IsJoint(i, j);
                        bool controlpoint = _routingTable.IsControlpoint(i, j);

                        // Set when a control point here lies on the stored routing path of a
                        // selected connection, so DrawConnection can highlight it.
                        bool untroutHilite = false;
                        //falls ein altes routing die markierte Verbindung kreuzt
                        if (controlpoint)
                        {
                            foreach (long id in selectedIds)
                            {
                                // Each selected connection's path is looked up for every
                                // control-point cell, so the cost grows with selection size times
                                // the number of control points painted.
                                ICFCRoutingConnection con = Common.CreateCFCRoutingConnection(id, Host);
                                ICFCPoint[] points = Host.RoutingImplementationObject.RoutingPaths.GetPoints(con);
                                if (points != null)
                                {
                                    if (points.Any<ICFCPoint>(p => p.IsControlpoint && p.X == i && p.Y == j))
                                    {
                                        untroutHilite = true;
                                    }
                                }
                            }
                        }

                        // Shadows are drawn before the connection lines so the lines stay on top
                        // of them.
                        Color? leftShadowColor = GetShadowColor(_routingTable.GetLeftConnectionIds(i, j), selectedIds, shadowIds);
                        Color? topShadowColor = GetShadowColor(_routingTable.GetTopConnectionIds(i, j), selectedIds, shadowIds);
                        Color? rightShadowColor = GetShadowColor(_routingTable.GetRightConnectionIds(i, j), selectedIds, shadowIds);
                        Color? bottomShadowColor = GetShadowColor(_routingTable.GetBottomConnectionIds(i, j), selectedIds, shadowIds);
                        DrawShadows(e.Graphics, new Point(i, j), leftShadowColor, topShadowColor, rightShadowColor, bottomShadowColor);

                        Pen leftPen = GetPenForConnection(_routingTable.GetLeftConnectionIds(i, j), monitoredConnections);
                        Pen topPen = GetPenForConnection(_routingTable.GetTopConnectionIds(i, j), monitoredConnections);
                        Pen rightPen = GetPenForConnection(_routingTable.GetRightConnectionIds(i, j), monitoredConnections);
                        Pen bottomPen = GetPenForConnection(_routingTable.GetBottomConnectionIds(i, j), monitoredConnections);

                        DrawConnection(e.Graphics, new Point(i, j), leftPen, topPen, rightPen, bottomPen, joint, controlpoint, untroutHilite);
                        // Pens from the colour table or the shared monitoring pens survive;
                        // DisposeTemporaryPen frees only those created for this cell.
                        DisposeTemporaryPen(leftPen);
                        DisposeTemporaryPen(topPen);
                        DisposeTemporaryPen(rightPen);
                        DisposeTemporaryPen(bottomPen);
                    }
                }
            }

            if (_lineSegment != null && _bPaintRubberline)
            {
                // While a segment is dragged, a dash-dot preview shows it shifted to the mouse row
                // or column, joined to its old end points.
                Point intersectionGridPoint = GetGridPointMousePosition();

                Pen pen = new Pen(Brushes.Gray);
                pen.DashStyle = DashStyle.DashDot;
                switch (_lineSegment.Orientation)
                {
                    case PELTELOR.ElreVia.CFCObject.Orientation.Horizontal:
                        // A horizontal segment moves only vertically: a segment from (5,3) to
                        // (9,3) with the mouse on grid row 6 gives offset 3, so the preview runs
                        // (5,3)→(5,6)→(9,6)→(9,3), each point taken at its cell centre.
                        int offset = intersectionGridPoint.Y - _lineSegment.StartPoint.Y;
                        Point start1 = MakeCenterPoint(GridToPixel(new Point(_lineSegment.StartPoint.X, _lineSegment.StartPoint.Y + offset)), GridSize);
                        Point end1 = MakeCenterPoint(GridToPixel(new Point(_lineSegment.EndPoint.X, _lineSegment.EndPoint.Y + offset)), GridSize);

                        e.Graphics.DrawLine(pen, MakeCenterPoint(GridToPixel(_lineSegment.StartPoint.ToPoint()), GridSize), start1);
                        e.Graphics.DrawLine(pen, start1, end1);
                        e.Graphics.DrawLine(pen, end1, MakeCenterPoint(GridToPixel(_lineSegment.EndPoint.ToPoint()), GridSize));
                        break;
                    case PELTELOR.ElreVia.CFCObject.Orientation.Vertical:
                        // A vertical segment moves only sideways, by the mouse column minus the
                        // start column.
                        offset = intersectionGridPoint.X - _lineSegment.StartPoint.X;
                        Point start = MakeCenterPoint(GridToPixel(new Point(_lineSegment.StartPoint.X + offset, _lineSegment.StartPoint.Y)), GridSize);
                        Point end = MakeCenterPoint(GridToPixel(new Point(_lineSegment.EndPoint.X + offset, _lineSegment.EndPoint.Y)), GridSize);

                        e.Graphics.DrawLine(pen, MakeCenterPoint(GridToPixel(_lineSegment.StartPoint.ToPoint()), GridSize), start);
                        e.Graphics.DrawLine(pen, start, end);
                        e.Graphics.DrawLine(pen, end, MakeCenterPoint(GridToPixel(_lineSegment.EndPoint.ToPoint()), GridSize));
                        break;
                }
                pen.Dispose();
            }

            //live monitor
            if (this.InlineMonitoring != null)
            {
                foreach (WatchBox watchbox in this.InlineMonitoring.GetWatchBoxes())
                {
                    ICFCItem item = watchbox.Item;
                    Debug.Assert(item != null);
                    // A watch box is placed only if its item has a cell on this canvas; otherwise
                    // it is skipped.
                    GfxCell cell = this.GetCellForItem(item.Id);
                    if (cell != null)
                    {
                        if (cell is CFCTextCell)
                        {
                            if (cell.Parent != null)
                            {
                                //text placed as input assistant result (var-name or numeral constant)
                                //place po the left of element (occupying the location used for text placement in model input assistant
                                if (item.OwningList != null && item.OwningList.Owner != null && item.OwningList.Owner is ICFCElement && Common.IsElementTextInputText((ICFCElement)item.OwningList.Owner, item))
                                {
                                    // The Y position starts half a grid above the cell top plus
                                    // one pixel, the same vertical offset used in the other two
                                    // branches.
                                    watchbox.Location = new Point(cell.Parent.AbsoluteLocation.X - watchbox.Size.Width,
                                                          cell.Parent.AbsoluteLocation.Y + (cell.Top - (GridSize / 2)) + 1);
                                }
                                else
                                {
                                    watchbox.Location = new Point(cell.Parent.AbsoluteLocation.X + cell.Right + 1,
                                                            cell.Parent.AbsoluteLocation.Y + (cell.Top - (GridSize / 2)) + 1);

                                }
                            }
                        }
                        else
                        {
                            //bei Elementen befindet sich TopLeftCell, die Anzeige soll aber in DE-Cell stehen
                            watchbox.Location = new Point(cell.Right + 1, cell.Top - (GridSize / 2) + 1);
                        }
                        // A watch box that overlaps another one is not painted in this pass.
                        if (InlineMonitoring.CheckWatchboxOverlap(watchbox) == false)
                        {
                            watchbox.Paint(e.Graphics, GridSize, Color.White);
                        }
                    }
                }
            }
            if (_routingTable != null)
            {
                foreach (UnroutableConnection uc in _routingTable.UnroutableConnections)
                {
                    // Unroutable connections are drawn as one straight line between the centres of
                    // their end cells.
                    Point start = GridToPixel(uc.StartPoint);
                    Point end = GridToPixel(uc.EndPoint);
                    start.Offset(GridSize / 2, GridSize / 2);
                    end.Offset(GridSize / 2, GridSize / 2);
                    // A selected unroutable connection gets a 4-pixel dark red band with the
                    // normal grey line drawn over its middle.
                    if (_selectedUnroutableConnnections.Contains(uc.ConnectionId))
                    {
                        using (Pen hilitePen = new Pen(Color.DarkRed, 4))
                            e.Graphics.DrawLine(hilitePen, start, end);
                        e.Graphics.DrawLine(Pens.DarkGray, start, end);
                    }
                    else
                    {
                        e.Graphics.DrawLine(Pens.DarkGray, start, end);
                    }
                }
                if (Host.SelectedPageIds != null)
                {
                    // With zero or several pages selected, a centred message is drawn over the
                    // client area; with exactly one page nothing is written.
                    string text = null;
                    if (Host.SelectedPageIds.Length == 0)
                        text = Strings.NoPageSelected;
                    else if (Host.SelectedPageIds.Length > 1)
                        text = Strings.MultiplePagesSelected;
                    if (text != null)
                    {
                        StringFormat sf = new StringFormat();
                        sf.LineAlignment = StringAlignment.Center;
                        sf.Alignment = StringAlignment.Center;
                        e.Graphics.DrawString(text, Control.Font, Brushes.Black, Control.ClientRectangle, sf);
                    }
                }

                //locked connections: handle as feedback
                if (Host.RoutingImplementationObject.RoutingPaths is ICFCConnectionPathTable3)
                {
                    foreach (long id in selectedIds)
                    {
                        ICFCConnection con = Host.ImplementationObject.Find(id) as ICFCConnection;
                        ICFCRoutingConnection2 rcon = ((Host.RoutingImplementationObject.RoutingPaths as ICFCConnectionPathTable3).GetConnection(id)) as ICFCRoutingConnection2;
                        if (rcon != null)
                        {
                            // For an unlocked selected connection, any padlock rectangles stored
                            // for its two pins are removed from the control.
                            if (rcon != null && !rcon.IsLocked) //remove connection-specific marks 
                            {
                                this.Control.PadLockRectangles.Remove(con.SourcePinId);
                                this.Control.PadLockRectangles.Remove(con.DestinationPinId);
                            }
                            else if (con != null) //paint connection-specific marks
                            {
                                // A locked connection draws a padlock on each end whose cell is a
                                // pin cell, destination first, then source.
                                LList<CFCPinCell> pins = new LList<CFCPinCell>();

                                GfxCell cell = GetCellForItem(con.DestinationPinId);
                                if (cell != null && cell is CFCPinCell)
                                {
                                    pins.Add(cell as CFCPinCell);
                                }
                                cell = GetCellForItem(con.SourcePinId);
                                if (cell != null && cell is CFCPinCell)
                                {
                                    pins.Add(cell as CFCPinCell);
                                }
                                foreach (CFCPinCell pc in pins)
                                {
                                    pc.DrawPadLock(e);
                                }
                            }
                        }
                    }
                }
            }
        }

	    /// <summary>
	    /// Returns the ids of all connections that have a selected cell at either end. The visitor
	    /// walks the whole implementation object, and the filter tests the source pin before the
	    /// destination pin.
	    /// </summary>
	    private LHashSet<long> GetSelectedConnectionIds()
	    {
	        CollectItemsVisitor visitor = new CollectItemsVisitor(item =>
	            {
	                ICFCConnection con = item as ICFCConnection;
	                if (con == null)
	                {
	                    return false;
	                }

	                GfxCell sourceCell = GetCellForItem(con.SourcePinId);
	                if (sourceCell != null && sourceCell.Selected)
	                {
	                    return true;
	                }

	                GfxCell destinationCell = GetCellForItem(con.DestinationPinId);
	                if (destinationCell != null && destinationCell.Selected)
	                {
	                    return true;
	                }

	                return false;
	            });

            Host.ImplementationObject.Accept(visitor);

	        LHashSet<long> selectedIds = new LHashSet<long>();
	        foreach (ICFCItem item in visitor.Result)
	        {
	            selectedIds.Add(item.Id);
	        }

	        return selectedIds;
	    }

        /// <summary>
        /// Draws the shadow of one grid cell from the sides that got a colour. The points are the
        /// cell's centre and the midpoints of its edges (ml, tm, mr, bm). A cross or T gets a
        /// corner shadow in each inner angle, plus a line shadow on the open side of a T. An L bend
        /// gets two corner shadows on the same polyline with opposite offsets, one inside and one
        /// outside. A straight line is shadowed on both sides, and a left or right stub only for
        /// its half of the cell.
        /// </summary>
        private void DrawShadows(Graphics graphics, Point point, Color? leftShadowColor, Color? topShadowColor, Color? rightShadowColor, Color? bottomShadowColor)
        {
            // Cells with no shadowed side cost nothing beyond this test.
            if (!leftShadowColor.HasValue && !topShadowColor.HasValue && !rightShadowColor.HasValue && !bottomShadowColor.HasValue)
            {
                return;
            }

            Point ul = GridToPixel(point);
            Point ml = new Point(ul.X, ul.Y + GridSize / 2);
            Point tm = new Point(ul.X + GridSize / 2, ul.Y);
            Point mr = new Point(ul.X + GridSize, ul.Y + GridSize / 2);
            Point bm = new Point(ul.X + GridSize / 2, ul.Y + GridSize);
            Point center = new Point(ul.X + GridSize / 2, ul.Y + GridSize / 2);

            PointFlags flags = _routingTable.GetPointFlags(point);

            if (leftShadowColor.HasValue && topShadowColor.HasValue && rightShadowColor.HasValue && bottomShadowColor.HasValue)
            {
                // In the four-way cross, all corners use the left side's colour.
                DrawCornerShadow(graphics, new[] { ml, center, tm }, leftShadowColor.Value, new Point(-1, -1));
                DrawCornerShadow(graphics, new[] { mr, center, tm }, leftShadowColor.Value, new Point(1, -1));
                DrawCornerShadow(graphics, new[] { ml, center, bm }, leftShadowColor.Value, new Point(-1, 1));
                DrawCornerShadow(graphics, new[] { mr, center, bm }, leftShadowColor.Value, new Point(1, 1));
            }
            else if (leftShadowColor.HasValue && topShadowColor.HasValue && rightShadowColor.HasValue && !bottomShadowColor.HasValue)
            {
                // T without a bottom arm: a line shadow under the horizontal bar and corner
                // shadows in the two upper angles.
                DrawLineShadow(graphics, ml, mr, leftShadowColor.Value, false, true, LineShadowMode.Below);
                DrawCornerShadow(graphics, new[] { ml, center, tm }, leftShadowColor.Value, new Point(-1, -1));
                DrawCornerShadow(graphics, new[] { mr, center, tm }, leftShadowColor.Value, new Point(1, -1));
            }
            else if (leftShadowColor.HasValue && !topShadowColor.HasValue && rightShadowColor.HasValue && bottomShadowColor.HasValue)
            {
                DrawLineShadow(graphics, ml, mr, leftShadowColor.Value, false, true, LineShadowMode.Above);
                DrawCornerShadow(graphics, new[] { ml, center, bm }, leftShadowColor.Value, new Point(-1, 1));
                DrawCornerShadow(graphics, new[] { mr, center, bm }, leftShadowColor.Value, new Point(1, 1));
            }
            else if (leftShadowColor.HasValue && topShadowColor.HasValue && !rightShadowColor.HasValue && bottomShadowColor.HasValue)
            {
                DrawLineShadow(graphics, tm, bm, leftShadowColor.Value, true, false, LineShadowMode.Right);
                DrawCornerShadow(graphics, new[] { ml, center, tm }, leftShadowColor.Value, new Point(-1, -1));
                DrawCornerShadow(graphics, new[] { ml, center, bm }, leftShadowColor.Value, new Point(-1, 1));
            }
            else if (!leftShadowColor.HasValue && topShadowColor.HasValue && rightShadowColor.HasValue && bottomShadowColor.HasValue)
            {
                DrawLineShadow(graphics, tm, bm, topShadowColor.Value, true, false, LineShadowMode.Left);
                DrawCornerShadow(graphics, new[] { mr, center, tm }, topShadowColor.Value, new Point(1, -1));
                DrawCornerShadow(graphics, new[] { mr, center, bm }, topShadowColor.Value, new Point(1, 1));
            }
            else if (leftShadowColor.HasValue && topShadowColor.HasValue && !rightShadowColor.HasValue && !bottomShadowColor.HasValue)
            {
                // L bend of left and top: offset (-1,-1) draws inside the angle, (1,1) the same
                // polyline shifted outward.
                DrawCornerShadow(graphics, new[] { ml, center, tm }, topShadowColor.Value, new Point(-1, -1));
                DrawCornerShadow(graphics, new[] { ml, center, tm }, topShadowColor.Value, new Point(1, 1));
            }
            else if (leftShadowColor.HasValue && !topShadowColor.HasValue && !rightShadowColor.HasValue && bottomShadowColor.HasValue)
            {
                DrawCornerShadow(graphics, new[] { ml, center, bm }, leftShadowColor.Value, new Point(-1, 1));
                DrawCornerShadow(graphics, new[] { ml, center, bm }, leftShadowColor.Value, new Point(1, -1));
            }
            else if (!leftShadowColor.HasValue && topShadowColor.HasValue && rightShadowColor.HasValue && !bottomShadowColor.HasValue)
            {
                DrawCornerShadow(graphics, new[] { mr, center, tm }, topShadowColor.Value, new Point(1, -1));
                DrawCornerShadow(graphics, new[] { mr, center, tm }, topShadowColor.Value, new Point(-1, 1));
            }
            else if (!leftShadowColor.HasValue && !topShadowColor.HasValue && rightShadowColor.HasValue && bottomShadowColor.HasValue)
            {
                DrawCornerShadow(graphics, new[] { mr, center, bm }, rightShadowColor.Value, new Point(1, 1));
                DrawCornerShadow(graphics, new[] { mr, center, bm }, rightShadowColor.Value, new Point(-1, -1));
            }
            else if (leftShadowColor.HasValue && !topShadowColor.HasValue && rightShadowColor.HasValue && !bottomShadowColor.HasValue)
            {
                // A straight horizontal run is shadowed above and below over the full cell width.
                DrawLineShadow(graphics, ml, mr, rightShadowColor.Value, false, true, LineShadowMode.Full);
            }
            else if (!leftShadowColor.HasValue && topShadowColor.HasValue && !rightShadowColor.HasValue && bottomShadowColor.HasValue)
            {
                DrawLineShadow(graphics, tm, bm, topShadowColor.Value, true, false, LineShadowMode.Full);
            }
            else if (!leftShadowColor.HasValue && !topShadowColor.HasValue && rightShadowColor.HasValue && !bottomShadowColor.HasValue)
            {
                // A right-only stub reaches from the centre to the right edge; a left-only stub
                // from the left edge to the centre.
                DrawLineShadow(graphics, center, mr, rightShadowColor.Value, false, true, LineShadowMode.Full);
            }
            else if (leftShadowColor.HasValue && !topShadowColor.HasValue && !rightShadowColor.HasValue && !bottomShadowColor.HasValue)
            {
                DrawLineShadow(graphics, ml, center, leftShadowColor.Value, false, true, LineShadowMode.Full);
            }
        }

        /// <summary>
        /// Draws a fading shadow along a three-point bend. The first point moves only vertically,
        /// the last only horizontally and the middle both ways, so the polyline shifts in parallel
        /// to the bend. The first pass moves it by SHADOW_DISTANCE times offset, each later pass by
        /// one more pixel. Alpha falls by step: with a SHADOW_WIDTH of 4 the passes get alpha 255,
        /// 192, 128 and 64.
        /// </summary>
        private void DrawCornerShadow(Graphics g, Point[] points, Color shadowColor, Point offset)
        {
            Debug.Assert(g != null);
            Color color = shadowColor;
            bool first = true;
            // A copy, so that shifting does not change the caller's array.
            Point[] shadowPoints = (Point[])points.Clone();

            // Points must be exactly three: edge point, centre, edge point.
            if (points.Length != 3)
            {
                return;
            }

            for (int i = 0; i < Common.SHADOW_WIDTH; i++)
            {
                for (int p = 0; p < shadowPoints.Length; p++)
                {
                    if (p == 0)
                    {
                        shadowPoints[p].Y += first ? Common.SHADOW_DISTANCE * offset.Y : offset.Y;
                    }
                    else if (p == 1)
                    {
                        shadowPoints[p].Y += first ? Common.SHADOW_DISTANCE * offset.Y : offset.Y;
                        shadowPoints[p].X += first ? Common.SHADOW_DISTANCE * offset.X : offset.X;
                    }
                    else if (p == 2)
                    {
                        shadowPoints[p].X += first ? Common.SHADOW_DISTANCE * offset.X : offset.X;
                    }

                }
                first = false;
                using (Pen pen = new Pen(Color.FromArgb(255 - (255 * i) / Common.SHADOW_WIDTH, color)))
                {
                    g.DrawLines(pen, shadowPoints);
                }
            }
        }

        /// <summary>
        /// Returns the collision colour or the selection colour for the first id that matches
        /// either set, checking collision before selection for each id, or null when none matches
        /// or the list is empty. Earlier ids win, so a selected id listed before a colliding one
        /// gives the selection colour.
        /// </summary>
        private Color? GetShadowColor(IEnumerable<long> connectionIds, LHashSet<long> selectedConnectionIds, IEnumerable<long> collisionConnectionIds)
        {
            Color? shadowColor = null;
            foreach (long id in connectionIds)
            {
                if (collisionConnectionIds.Contains(id))
                {
                    shadowColor = Common.SHADOW_COLLISION_COLOR;
                    break;
                }

                if (selectedConnectionIds.Contains(id))
                {
                    shadowColor = Common.SHADOW_COLOR;
                    break;
                }
            }
            return shadowColor;
        }

        private void DisposeTemporaryPen(Pen pen)
        {
            // The colour table's pens and the shared monitoring pens stay; only pens made for this paint go.
            if (pen != null && pen != Common.PEN_MONITORING_BOOL_TRUE && pen != Common.PEN_MONITORING_BOOL_FALSE
                && (_connectionColorTable == null || !_connectionColorTable.ContainsValue(pen)))
            {
                pen.Dispose();
            }
        }

        /// <summary>
        /// determines the pen used to draw the given connections
        /// </summary>
        /// <param name="connectionIds">connection Ids to check</param>
        /// <returns>pen with corresponding monitoring color</returns>
        private Pen GetPenForConnection(IEnumerable<long> connectionIds, LList<ICFCMonitoringConnection> monitoredConnections)
        {
            // Returns null when no ids are given, so that side of the cell gets no pen.
            Pen pen = null;
            //monitored color
            if (_connectionColorTable != null)
            {
                foreach (long connectionId in connectionIds)
                {
                    //live-monitoring
                    if (this.InlineMonitoring != null && monitoredConnections != null && monitoredConnections.Any(p => p.ConnectionId == connectionId))
                    {
                        Pen penNew = Common.GetPenForConnection(monitoredConnections.First(p => p.ConnectionId == connectionId));
                        if (penNew != null)
                            return penNew;
                    }
                    //feedback
                    pen = (Pen)_connectionColorTable[connectionId];
                    if (pen == null)
                    {
                        pen = new Pen(Color.Black);
                    }
                }
            }
            else if (connectionIds.Count<long>() > 0)
            {
                pen = pen = new Pen(Color.Black);
            }

            return pen;
        }

        /// <summary>
        /// Returns the ids of colliding connections whose source pin cell lies right of the visible
        /// canvas, using the destination pin cell when no source cell exists. Connections with
        /// neither cell are left out.
        /// </summary>
        private IEnumerable<long> GetInvisibleCollisionConnections(ICFCImplementationObject implementationObject, IEnumerable<long> collisionConnections, Rectangle visibleCanvas)
        {
            //invisible connections colliding with references in pou at right border
            CollectItemsVisitor visitor = new CollectItemsVisitor(
                delegate(ICFCItem item)
                {
                    if (item is ICFCConnection && collisionConnections.Contains(item.Id))
                    {
                        ICFCConnection conn = (ICFCConnection)item;
                        GfxCell sourcePinCell = GetCellForItem(conn.SourcePinId);
                        GfxCell destinationPinCell = GetCellForItem(conn.DestinationPinId);
                        GfxCell cell = sourcePinCell == null ? destinationPinCell : sourcePinCell;
                        if (cell != null)
                        {
                            // Integer division turns the cell's pixel position into a grid
                            // position, then back to that grid cell's pixel centre, which is
                            // compared with the right edge of the visible canvas.
                            Point p = MakeCenterPoint(GridToPixel(new Point(cell.Left / GridSize, cell.Top / GridSize)), GridSize);
                            if (p.X > visibleCanvas.Right)
                            {
                                return true;
                            }
                        }
                    }
                    return false;
                });

            //not performant for big pous!
            implementationObject.Accept(visitor);

            // The visitor has already run; Select only projects its collected items to ids.
            return visitor.Result.Select<ICFCItem, long>(
                delegate(ICFCItem item)
                {
                    return item.Id;
                });
        }
	

        ///<summary>
        ///calculates the location of the explicitRouting-Toggle-Button
        ///</summary>
        internal Rectangle ExplicitRoutingButtonBounds
        {
            get
            {
                //calculate button bounds
                Rectangle rect = new Rectangle(Control.Width - 20-3, 3, 20, 20);
                if (this.Control.VerticalScroll.Visible)
                {
                    // When the vertical scrollbar shows, the button moves left by its width so it
                    // is not hidden.
                    rect.Offset(-SystemInformation.VerticalScrollBarWidth, 0);
                }
                return rect;
            }
        }
        /// <summary>
        /// Bottom paint pass, run before the top one.
        /// </summary>
        private void OnAdditionalPaintBelow(object sender, PaintEventArgs e)
        {
            // The page outline and margins are drawn only when exactly one page is selected.
            if (Host.SelectedPageIds != null && Host.SelectedPageIds.Length == 1)
            {
                // On screen, the area outside the page is hatched and the page is white with black
                // right and bottom edges; in print mode only the margins are drawn.
                if (!this.PrintMode)
                {
                    using (Brush brush = new HatchBrush(HatchStyle.BackwardDiagonal, Color.Black, Color.DarkGray))
                    {
                        // The fixed 32000×32000 rectangle is simply large enough to cover any
                        // canvas.
                        e.Graphics.FillRectangle(brush, 0, 0, 32000, 32000);
                    }
                    e.Graphics.FillRectangle(Brushes.White, 0, 0, _pageSize.Width, _pageSize.Height);
                    e.Graphics.DrawLine(Pens.Black, _pageSize.Width, 0, _pageSize.Width, _pageSize.Height);
                    e.Graphics.DrawLine(Pens.Black, 0, _pageSize.Height, _pageSize.Width, _pageSize.Height);
                }
                //grau side bar
                int top = 2 * GridSize;
                int height = _pageSize.Height - 2 * GridSize;
                e.Graphics.FillRectangle(Brushes.LightGray, 0, top, _pageMarginWidth, height);
                e.Graphics.DrawLine(Pens.Gray, _pageMarginWidth - 1, top, _pageMarginWidth - 1, _pageSize.Height);
                e.Graphics.DrawLine(Pens.DarkGray, _pageMarginWidth, top, _pageMarginWidth, _pageSize.Height);
                e.Graphics.FillRectangle(Brushes.LightGray, _pageSize.Width - _pageMarginWidth, top, _pageMarginWidth, height);
                e.Graphics.DrawLine(Pens.Gray, _pageSize.Width - _pageMarginWidth + 1, top, _pageSize.Width - _pageMarginWidth + 1, _pageSize.Height);
                e.Graphics.DrawLine(Pens.DarkGray, _pageSize.Width - _pageMarginWidth, top, _pageSize.Width - _pageMarginWidth, _pageSize.Height);
            }
            //grid points
            if (_bShowGridPoints)
            {
                Rectangle clippingRect = PixelToGrid(e.ClipRectangle);
                // Grid dots cover the clip rectangle plus one extra column and row, so partly
                // visible cells get their dots.
                for (int i = clippingRect.Left; i < clippingRect.Left + clippingRect.Width + 1; i++)
                {
                    for (int j = clippingRect.Top; j < clippingRect.Top + clippingRect.Height + 1; j++)
                    {
                        // Every tenth column and row, except 0, is drawn darker as a guide: i = 20
                        // is emphasized, i = 0 is not.
                        bool bEmphasize = (i > 0 && (i % 10) == 0 || j > 0 && (j % 10) == 0);
                        Point pointControl = GridToPixel(new Point(i, j));
                        if (Host.SelectedPageIds != null && Host.SelectedPageIds.Length == 1)
                        {
                            // With one page, dots appear only inside the printable area: between
                            // the margins and below the first two grid rows.
                            Rectangle rect = new Rectangle(_pageMarginWidth, 2 * GridSize, _pageSize.Width - 2 * _pageMarginWidth, _pageSize.Height - 2 * GridSize);
                            if (rect.Contains(pointControl))
                            {
                                DrawGridPoint(e, pointControl, bEmphasize);
                            }
                        }
                        else
                        {
                            DrawGridPoint(e, pointControl, bEmphasize);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws a 1-pixel dot at the centre of the grid cell whose top-left corner is
        /// pointControl.
        /// </summary>
        private void DrawGridPoint(PaintEventArgs e, Point pointControl, bool bEmphasize)
        {
            Point pointCanvas = MakeCenterPoint(pointControl, GridSize);
            Pen pen = Pens.LightGray;
            if (bEmphasize)
                pen = Pens.DarkGray;
            e.Graphics.DrawEllipse(pen, pointCanvas.X - 1, pointCanvas.Y - 0.5f, 1, 1);
        }

        /// <summary>
        /// Returns a new pen in the line colour configured for the type, or black when the type is
        /// null or has no configured colour. The caller owns the returned pen.
        /// </summary>
        private Pen GetPenForType(TypeClass? type)
        {
            Pen pen = new Pen(Color.Black);
            Color lineColor;
            if (type.HasValue && OptionsHelper.LineColors.TryGetValue(type.Value, out lineColor))
            {
                pen = new Pen(lineColor);
            }
            return pen;
        }

        /// <summary>
        /// Draws a line between two pixel points, with a 4-pixel black dot centred on the source
        /// when it is a joint.
        /// </summary>
        private void DrawConnection(Graphics g, Point source, Point destination, Pen pen, bool joint)
        {
            g.DrawLine(pen, source, destination);
            if (joint)
            {
                g.FillEllipse(Brushes.Black, source.X - 2, source.Y - 2, 4, 4);
            }
        }

        /// <summary>
        /// Draws a fading shadow parallel to a straight segment, SHADOW_DISTANCE + j pixels away on
        /// pass j, with alpha falling from 255 the same way as in DrawCornerShadow. bHorizontal and
        /// bVertical select which axis is shifted. The mode is tested with HasFlag for each side,
        /// so a mode that holds several side flags draws each of those sides.
        /// </summary>
        private void DrawLineShadow(Graphics g, Point firstPoint, Point secondPoint, Color shadowColor, bool bVertical, bool bHorizontal, LineShadowMode mode)
        {
            Debug.Assert(g != null);
            Color color = shadowColor;
            for (int j = 0; j < Common.SHADOW_WIDTH; j++)
            {
                using (Pen pen = new Pen(Color.FromArgb(255 - (255 * j) / Common.SHADOW_WIDTH, color)))
                {
                    if (bHorizontal)
                    {
                        if(mode.HasFlag(LineShadowMode.Above))
                            g.DrawLine(pen, firstPoint.X, firstPoint.Y - Common.SHADOW_DISTANCE - j, secondPoint.X, secondPoint.Y - Common.SHADOW_DISTANCE - j);
                        if(mode.HasFlag(LineShadowMode.Below))
                            g.DrawLine(pen, firstPoint.X, firstPoint.Y + Common.SHADOW_DISTANCE + j, secondPoint.X, secondPoint.Y + Common.SHADOW_DISTANCE + j);
                    }
                    if (bVertical)
                    {
                        if(mode.HasFlag(LineShadowMode.Left))
                            g.DrawLine(pen, firstPoint.X - Common.SHADOW_DISTANCE - j, firstPoint.Y, secondPoint.X - Common.SHADOW_DISTANCE - j, secondPoint.Y);
                        if(mode.HasFlag(LineShadowMode.Right))
                            g.DrawLine(pen, firstPoint.X + Common.SHADOW_DISTANCE + j, firstPoint.Y, secondPoint.X + Common.SHADOW_DISTANCE + j, secondPoint.Y);
                    }
                }
            }
        }
	}
}
