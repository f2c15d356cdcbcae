/*
 * Implements a polygon or polyline visual element whose vertices are stored as X/Y members in a
 * dynamic array of type nodes, along with part of a rotatable rectangle element.
 * TreeLinkedPointList rebuilds its wrappers from the array root after every structural change, and
 * each TreeLinkedPoint writes coordinates through to the members and to any open property view
 * item. Editing follows a fixed order: IsClickedToModify picks a handle index and grab offset,
 * then HandleMouse consumes Down, Move and Up. Indices 0 to Count-1 name vertices, Count names the
 * center and Count+1 the rotation grip. Line mode also mirrors its two vertices into the
 * m_StaticPosition members.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Controls;
using System.Resources;

namespace PELTELOR.ElreVia.VisualElem
{
    public partial class GenericVisualElem : GenericObject2, IVisualElem20, IVisualElemMemberProvider, IVisualElemSpecialPainting, IVisualElemUndoRedo
    {
        internal partial class VisualPolygon : RotatableVisualElem
        {
            private static readonly TypeConverter POINT_CONVERTER = TypeDescriptor.GetConverter(typeof(Point));
            /// <summary>
            /// Static, so every polygon instance shares it: set when Ctrl+Shift+Down deletes a
            /// vertex, so the following Move messages leave vertices alone and the Up message skips
            /// its final assignment.
            /// </summary>
            private static bool s_bDelete = false;

            /// <summary>
            /// Computes the bounding box of all vertices. Each axis is forced to be at least 1
            /// wide, so an empty list gives (0,0,1,1). Points (5,2) and (5,8) give width 0, which
            /// becomes (5,2,1,6).
            /// </summary>
            private Rectangle GetSurroundRect(TreeLinkedPointList pts)
            {
                Rectangle surround = Rectangle.Empty;
                if (pts.Count > 0)
                {
                    // Left and right start equal, so a single X cannot be both below left and
                    // above right; this is why the else-if is enough.
                    int left = pts[0].X;
                    int right = left;
                    int top = pts[0].Y;
                    int bottom = top;
                    for (int i = 1; i < pts.Count; i++)
                    {
                        if (pts[i].X < left)
                            left = pts[i].X;
                        else if (pts[i].X > right)
                            right = pts[i].X;

                        if (pts[i].Y < top)
                            top = pts[i].Y;
                        else if (pts[i].Y > bottom)
                            bottom = pts[i].Y;
                    }
                    surround = Rectangle.FromLTRB(left, top, right, bottom);
                }
                if (surround.Width == 0)
                    surround.Width = 1;
                if (surround.Height == 0)
                    surround.Height = 1;

                return surround;
            }

            /// <summary>
            /// A line takes its center from the base rectangle logic, while a polygon uses the mean
            /// of its vertices.
            /// </summary>
            public override void UpdateRectCenter()
            {
                if (_bLine)
                    base.UpdateRectCenter();
                else
                    CalculatePolygonCenter(ref _pCenter, _points);
            }

            public override void CalculateCenter(ref Point pCenter)
            {
                if (_bLine)
                    base.CalculateCenter(ref pCenter);
                else
                    this.CalculatePolygonCenter(ref pCenter, _points);
            }

            /// <summary>
            /// At angle 0 the center is the integer mean of the vertices: (0,0), (10,0) and (10,5)
            /// sum to (20,5), which divided by 3 gives (6,1). At any other angle pCenter is left as
            /// passed in, so a rotated shape keeps its pivot. No vertices gives Point.Empty.
            /// </summary>
            private void CalculatePolygonCenter(ref Point pCenter, TreeLinkedPointList pts)
            {
                if (pts.Count <= 0)
                    pCenter = Point.Empty;
                else if (this.GetAngle() == 0)
                {
                    int sumX = pts[0].X;
                    int sumY = pts[0].Y;

                    for (int i = 1; i < pts.Count; i++)
                    {
                        sumX += pts[i].X;
                        sumY += pts[i].Y;
                    }

                    pCenter.X = sumX / pts.Count;
                    pCenter.Y = sumY / pts.Count;
                }

                // Runs on every path, including the rotated one, so the center nodes always match
                // pCenter after this call.
                UpdateCenterNodes();

                if (_bLine)
                    this.AssignRectangleMembers();
            }

            /// <summary>
            /// Mirrors a line into the m_StaticPosition members: X is the first X, Y is the second
            /// Y, Width is x1-x0 and Height is y0-y1. For (10,40) to (30,20) this writes X=10,
            /// Y=20, Width=20, Height=20. With a single vertex, Width and Height become 0.
            /// </summary>
            private void AssignRectangleMembers()
            {
                if (this._points.Count > 0)
                {
                    IVisualElemMember vemX = this._owner.GetVisualElemMember("m_StaticPosition.iX", false, 0);
                    IVisualElemMember vemY = this._owner.GetVisualElemMember("m_StaticPosition.iY", false, 0);
                    IVisualElemMember vemWidth = this._owner.GetVisualElemMember("m_StaticPosition.iWidth", false, 0);
                    IVisualElemMember vemHeight = this._owner.GetVisualElemMember("m_StaticPosition.iHeight", false, 0);

                    TypeSafeInteger tsiX = new TypeSafeInteger(vemX);
                    TypeSafeInteger tsiY = new TypeSafeInteger(vemY);
                    TypeSafeInteger tsiWidth = new TypeSafeInteger(vemWidth);
                    TypeSafeInteger tsiHeight = new TypeSafeInteger(vemHeight);

                    int x0 = this._points[0].X;
                    int y0 = this._points[0].Y;
                    int y1 = y0, x1 = x0;

                    // Only an exact count of two uses a second vertex; any other count treats the
                    // shape as a single point.
                    if (this._points.Count == 2)
                    {
                        y1 = this._points[1].Y;
                        x1 = this._points[1].X;
                    }

                    tsiX.Assign(x0);
                    tsiY.Assign(y1);
                    tsiWidth.Assign(x1 - x0);
                    tsiHeight.Assign(y0 - y1);
                }
            }

            /// <summary>
            /// Crossing-number test with a ray cast toward +X from pt: an odd number of edge
            /// crossings means inside. Any point lying exactly on a vertex or on an edge returns
            /// false. Vertices that sit on the ray are handled in a "touched" state, so a crossing
            /// is counted only when the path really passes from one side of the ray to the other.
            /// </summary>
            private bool PtInPolygon(Point[] pts, Point pt)
            {
                if (pts.Length == 0)
                    return false;

                int x0 = 0, y0 = 0, x1, y1, nCross = 0, nTouch = 0, temp = 0, last = 0, i;
                bool bTouched = false;
                // Starting from the last vertex closes the polygon, so the first edge tested runs
                // from the last vertex to pts[0].
                x0 = pts[pts.Length - 1].X;
                y0 = pts[pts.Length - 1].Y;
                last = x0;
                for (i = 0; i < pts.Length; i++)
                {
                    x1 = pts[i].X;
                    y1 = pts[i].Y;
                    if (!bTouched)
                    {
                        // A vertex lies on the ray at or right of pt; it equals pt exactly returns
                        // false (on boundary). Otherwise the code enters the touched state without
                        // moving x0/y0, keeping the last vertex that was off the ray.
                        if (y1 == pt.Y && x1 >= pt.X)
                        {
                            if (x1 == pt.X)
                                return false;
                            bTouched = true;
                        }
                        else
                        {
                            // True when y0 and y1 lie on opposite sides of pt.Y, in either
                            // direction, so the edge spans the ray's height.
                            if (y0 < pt.Y == pt.Y < y1)
                                if (pt.X < Math.Min(x0, x1))
                                    nCross++;
                                else if (pt.X > Math.Max(x0, x1) || y1 == y0)
                                    nTouch++;
                                else if (pt.X < (temp = (x1 - x0) * (pt.Y - y0) / (y1 - y0) + x0))
                                    nCross++;
                                else if (temp == pt.X)
                                    return false;
                            x0 = x1; y0 = y1;
                        }
                    }
                    else // bTouched == true
                    {
                        if (y1 == pt.Y)
                        {
                            // Still on the ray line: pt between the previous X and this X, or
                            // equal to this X, means pt lies on a horizontal edge.
                            if (last < pt.X == pt.X < x1 || x1 == pt.X)
                                return false;
                        }
                        else
                        {
                            // Leaving the ray: compare the last off-ray vertex with the new one,
                            // so a run that touches the ray and returns to the same side adds no
                            // crossing.
                            if (y0 < pt.Y == pt.Y < y1)
                                nCross++;
                            bTouched = false;
                            x0 = x1; y0 = y1;
                        }
                    }
                    last = x1;
                }
                if ((nCross & 1) > 0)
                    return true;
                return false;
            }

            /// <summary>
            /// Returns the members interleaved as X0,Y0,X1,Y1,…; three vertices give six entries.
            /// </summary>
            public override IVisualElemMember[] GetPositionMembers()
            {
                IVisualElemMember[] vecMemberArray = new VisualElemMember[_points.Count * 2];
                for (int nPos = 0; nPos < _points.Count; nPos++)
                {
                    vecMemberArray[nPos * 2] = _points[nPos].MemberX;
                    vecMemberArray[(nPos * 2) + 1] = _points[nPos].MemberY;
                }
                return vecMemberArray;
            }

            public override Rectangle GetRect()
            {
                return GetSurroundRect(_points);
            }

            /// <summary>
            /// Moves every vertex and the center by the same amount, so the shape and its pivot
            /// stay in step; a line also refreshes its rectangle members.
            /// </summary>
            public override void Offset(int xOffset, int yOffset)
            {
                for (int i = 0; i < _points.Count; i++)
                {
                    _points[i].X += xOffset;
                    _points[i].Y += yOffset;
                }
                _pCenter.X += xOffset;
                _pCenter.Y += yOffset;

                UpdateCenterNodes();

                if (_bLine)
                    this.AssignRectangleMembers();
            }

            /// <summary>
            /// Reports the position of the handle chosen by IsClickedToModify. For the rotation
            /// grip this is the grip rotated about the center; for index Count it is the center;
            /// otherwise it is the vertex.
            /// </summary>
            public override void GetModifyPoint(out int nModifyPoint, out Point pElemPoint)
            {
                nModifyPoint = _nModifyPoint;

                if (nModifyPoint == RotationGripIndex)
                {
                    // rotation element request
                    pElemPoint = GetRotationGripPosition(GetRect(), _pCenter).Grip.RotatedAt(GetAngle(), _pCenter);
                }
                else
                {
                    // For a line, a stored index above Count (RotationGripIndex was already caught
                    // above) is pulled back to the last vertex before the vertex is read.
                    if (_nModifyPoint > _points.Count && _bLine)
                        _nModifyPoint = _points.Count - 1;

                    if (nModifyPoint == _points.Count)
                        pElemPoint = _pCenter;
                    else
                        pElemPoint = new Point(_points[_nModifyPoint].X, _points[_nModifyPoint].Y);
                }
            }

            /// <summary>
            /// Applies one edit action from the caller. Move shifts the center (index Count) or one
            /// vertex by the offset, Insert adds pElemPoint at the index, and Remove deletes a
            /// vertex. After any action the center is recalculated, which at angle 0 resets it to
            /// the vertex mean, and listeners are notified.
            /// </summary>
            public override void ModifyPoint(int nModifyPoint, int xOffset, int yOffset, Point pElemPoint, ModifyPointAction modifyPointAction)
            {
                switch (modifyPointAction)
                {
                    case ModifyPointAction.Move:
                        if (nModifyPoint == _points.Count)
                        {
                            _pCenter += new Size(xOffset, yOffset);
                        }
                        else
                        {
                            int x0 = _points[nModifyPoint].X;
                            int y0 = _points[nModifyPoint].Y;

                            ModifyPoint(nModifyPoint, new Point(x0 + xOffset, y0 + yOffset));
                        }
                        break;
                    case ModifyPointAction.Insert:
                        InsertPoint(nModifyPoint, pElemPoint);
                        break;
                    case ModifyPointAction.Remove:
                        RemovePoint(nModifyPoint);
                        break;
                }

                CalculatePolygonCenter(ref _pCenter, _points);
                OnElementDescriptionChanged();
            }

            /// <summary>
            /// Only translates: the bounding box's top-left is moved to (x,y), and width and height
            /// are ignored. A box at (5,5) with SetRect(20,10,…) results in Offset(15,5).
            /// </summary>
            public override void SetRect(int x, int y, int width, int height)
            {
                Rectangle surround = this.GetRect();
                this.Offset(x - surround.X, y - surround.Y);
            }

            /// <summary>
            /// Scales every coordinate about the origin and truncates through the int cast: X=15
            /// with a factor of 0.5 becomes 7. The mirror flags are not read here.
            /// </summary>
            public override void StretchElem(double xFactor, double yFactor, bool bForceMirrorX, bool bForceMirrorY)
            {
                for (int i = 0; i < _points.Count; i++)
                {
                    _points[i].X = (int)(_points[i].X * xFactor);
                    _points[i].Y = (int)(_points[i].Y * yFactor);
                }
                CalculatePolygonCenter(ref _pCenter, _points);
            }

            /// <summary>
            /// The center handle shows a "no" cursor while the shape is rotated, which matches
            /// HandleMouse ignoring center drags at a non-zero angle.
            /// </summary>
            public override Cursor GetModifyCursor()
            {
                if (IsRotationGrip(_nModifyPoint))
                    return RotationCursor;
                if (GetAngle() != 0 && _nModifyPoint == _points.Count)
                    return Cursors.No;
                return RotatedCrossCursor;
            }

            /// <summary>
            /// Appends a vertex at the end of the tree array. A line is capped at two vertices, and
            /// further calls do nothing.
            /// </summary>
            private void AddPoint(Point ptoAdd)
            {
                if (_bLine && _points.Count >= 2)
                    return;

                _PointArrayRoot.AddChild();
                // The list is rebuilt from the tree after AddChild, so the new node appears as the
                // last entry before it is written.
                _points.Invalidate(InvalidationFlags.IF_TYPENODE);

                _points[_points.Count - 1].AssignPoint(ptoAdd);
                if (_bLine)
                {
                    UpdateRectCenter();
                    this.AssignRectangleMembers();
                }
                // Rebuilds the property tree so the new X/Y members show up in the property view.
                _owner.CreatePropertyTree();
            }

            /// <summary>
            /// An index at or beyond Count returns Point.Empty instead of throwing.
            /// </summary>
            internal Point GetPoint(int iPos)
            {
                if (_points.Count > iPos)
                    return new Point(_points[iPos].X, _points[iPos].Y);

                return Point.Empty;
            }

            internal int PointCount
            {
                get
                {
                    return _points.Count;
                }
            }

            /// <summary>
            /// Keeps at least two vertices; with two or fewer nothing happens.
            /// </summary>
            internal void RemovePoint(int nPos)
            {
                if (_points.Count > 2)
                {
                    _PointArrayRoot.RemoveChild(nPos);
                    // The list has not yet been rebuilt here, so Count-1 still addresses the
                    // former last entry, whose X/Y members are dropped from the owner's member
                    // list.
                    _owner.VisualElemMemberList.Remove(_points[_points.Count - 1].MemberX);
                    _owner.VisualElemMemberList.Remove(_points[_points.Count - 1].MemberY);
                    _points.Invalidate(InvalidationFlags.IF_TYPENODE);
                    // Keeps the edited index inside the new vertex range: with 5 vertices and
                    // index 4, removal leaves 4 vertices and the index becomes 3.
                    if (_nModifyPoint > _points.Count - 1 && _nModifyPoint > 0)
                        _nModifyPoint--;

                    _owner.CreatePropertyTree();
                }
            }

            /// <summary>
            /// Shifts vertex values one slot toward the end, starting from the freshly appended
            /// last slot down to nPos. For A,B,C plus a new slot with nPos=1, the result is
            /// A,B,B,C, and InsertPoint then overwrites slot 1. Math.Max(1, nPos) stops i-1 from
            /// going below 0 when nPos is 0.
            /// </summary>
            private void UpdateTreeNodeValues(int nPos)
            {
                for (int i = _points.Count - 1; i >= Math.Max(1, nPos); i--)
                {
                    _points[i].X = _points[i - 1].X;
                    _points[i].Y = _points[i - 1].Y;
                }
            }

            /// <summary>
            /// Tree nodes are only ever appended; an insert in the middle is done by appending a
            /// node and shifting the values, which keeps tree order equal to vertex order.
            /// </summary>
            internal void InsertPoint(int nPos, Point ptoInsert)
            {
                if (_bLine) // no insert for lines
                    return;

                _PointArrayRoot.AddChild();
                _points.Invalidate(InvalidationFlags.IF_TYPENODE);

                UpdateTreeNodeValues(nPos);

                _points[nPos].AssignPoint(ptoInsert);
                _owner.CreatePropertyTree();
            }

            /// <summary>
            /// Writes one vertex directly without recalculating the center or notifying listeners;
            /// callers that need this must do it themselves.
            /// </summary>
            internal void ModifyPoint(int nPos, Point ptoModify)
            {
                _points[nPos].AssignPoint(ptoModify);
            }

            /// <summary>
            /// Drives a drag of the handle picked by IsClickedToModify. Returns true only on an Up
            /// that ends a drag, and true early when no vertex or no handle is set. The cursor is
            /// shifted into the same frame GetRect() uses, the stored grab offset is added, the
            /// result is clamped to be non-negative and snapped to the grid.
            /// </summary>
            public override bool HandleMouse(Control cControl, MessageType iMessage, int x, int y)
            {
                bool bResult = false;
                Rectangle rectOrig = GetRect(true, true, true);
                Rectangle rectCalc = GetRect();

                x -= (rectOrig.X - rectCalc.X);
                y -= (rectOrig.Y - rectCalc.Y);

                if (_points.Count == 0 || _nModifyPoint < 0)
                    return true;

                int x1 = Math.Max(x + _nXModify, 0);
                int y1 = Math.Max(y + _nYModify, 0);

                GetNextGridPoint(ref x1, ref y1);
                Point ptLocal = new Point(x1, y1);

                // rotate back if not a rotation grip
                if (!IsRotationGrip(_nModifyPoint))
                    ptLocal = ptLocal.RotatedAt(-GetAngle(), _pCenter);

                // The center cannot be dragged while the shape is rotated.
                if (GetAngle() != 0 && _nModifyPoint == _points.Count)
                    return true;

                switch (iMessage)
                {
                    case MessageType.Down:
                        s_pLast = ptLocal;
                        s_bDelete = false;

                        if (_nModifyPoint == RotationGripIndex)
                        {
                            var rotationGrips = GetRotationGripPosition(GetRect(), _pCenter);
                            Rotate(_pCenter, rotationGrips.Grip, ptLocal);
                        }
                        else if (_nModifyPoint >= _points.Count)
                        {
                            _pCenter = ptLocal;
                            UpdateCenterNodes();
                        }
                        else if (_nModifyPoint >= 0)
                        {
                            // Ctrl+Shift+click deletes the vertex under the cursor and Ctrl+click
                            // inserts a vertex there; a plain click moves it.
                            if ((Control.ModifierKeys & Keys.Control) != 0)
                            {
                                Debug.Assert(_PointArrayRoot != null);

                                if ((Control.ModifierKeys & Keys.Shift) != 0)
                                {
                                    RemovePoint(_nModifyPoint);
                                    s_bDelete = true;
                                }
                                else
                                {
                                    if (_nModifyPoint < _points.Count)
                                        InsertPoint(_nModifyPoint, ptLocal);
                                }
                            }
                            else
                                _points[_nModifyPoint].AssignPoint(ptLocal);
                        }

                        cControl.Invalidate();
                        OnElementDescriptionChanged();
                        _dsDragState = DragState.Down;
                        bResult = false;
                        break;
                    case MessageType.Move:
                        bResult = false;
                        // Repeated Move messages at the same snapped point are ignored so the
                        // element is not repainted for nothing.
                        if (s_pLast.X == ptLocal.X && s_pLast.Y == ptLocal.Y)
                            break;

                        if (_dsDragState == DragState.Down || _dsDragState == DragState.Move)
                        {
                            s_pLast = ptLocal;
                            if (_nModifyPoint == RotationGripIndex)
                            {
                                var rotationGrips = GetRotationGripPosition(GetRect(), _pCenter);
                                Rotate(_pCenter, rotationGrips.Grip, ptLocal);
                            }
                            else if (_nModifyPoint >= _points.Count)
                            {
                                _pCenter = ptLocal;
                                UpdateCenterNodes();
                            }
                            else if (_nModifyPoint >= 0 && !s_bDelete)
                            {
                                _points[_nModifyPoint].AssignPoint(ptLocal);
                                CalculatePolygonCenter(ref _pCenter, _points);
                            }

                            cControl.Invalidate();
                            OnElementDescriptionChanged();
                        }

                        break;
                    case MessageType.Up:
                        if (_dsDragState == DragState.Down || _dsDragState == DragState.Move)
                        {
                            // A deletion drag released with Ctrl+Shift still held only clears the
                            // flag; the repaint and the end of the drag still follow.
                            if (s_bDelete && (Control.ModifierKeys & Keys.Control) != 0 && (Control.ModifierKeys & Keys.Shift) != 0)
                            {
                                s_bDelete = false;
                            }
                            else if (IsRotationGrip(_nModifyPoint))
                            {
                                var rotationGrips = GetRotationGripPosition(GetRect(), _pCenter);
                                Rotate(_pCenter, rotationGrips.Grip, ptLocal);
                            }
                            else if (_nModifyPoint >= _points.Count)
                            {
                                _pCenter = ptLocal;
                                UpdateCenterNodes();
                            }
                            else if (_nModifyPoint >= 0)
                                _points[_nModifyPoint].AssignPoint(ptLocal);

                            cControl.Invalidate();
                            OnElementDescriptionChanged();
                            _dsDragState = DragState.Up;
                            bResult = true;
                            s_bDelete = false;
                        }

                        break;
                }
                // Forces an immediate repaint of any invalidated area after every message.
                cControl.Update();
                return bResult;
            }

            /// <summary>
            /// Builds the shape click by click. Each Down adds a snapped vertex, and a line
            /// completes on its second one. Move only tracks and repaints, DoubleClick drops the
            /// last vertex (RemovePoint acts only above two vertices) and ends creation, and Finish
            /// completes the shape.
            /// </summary>
            public override bool HandleMouseOnCreate(Control control, MessageType mtType, int x, int y)
            {
                bool bResult = false;
                int x1 = x;
                int y1 = y;
                GetNextGridPoint(ref x1, ref y1);

                x = x1;
                y = y1;

                switch (mtType)
                {
                    case MessageType.Down:
                        s_pLast.X = x;
                        s_pLast.Y = y;

                        AddPoint(new Point(x, y));
                        OnElementDescriptionChanged();
                        control.Invalidate();
                        bResult = false;
                        if (_bLine && _points.Count == 2)
                            bResult = true;
                        break;
                    case MessageType.Move:
                        bResult = false;
                        if (s_pLast.X == x && s_pLast.Y == y)
                            break;

                        s_pLast.X = x; s_pLast.Y = y;

                        control.Invalidate();
                        bResult = false;
                        break;
                    case MessageType.DoubleClick:
                        RemovePoint(_points.Count - 1);
                        control.Invalidate();
                        bResult = true;
                        break;
                    case MessageType.Finish:
                        // A polygon finished after one click gets a second vertex offset by (1,1),
                        // so it never ends with fewer than two distinct vertices.
                        if (_points.Count == 1 && (!_bLine)) // polyline has two vertices at the same position while creating
                        {
                            AddPoint(new Point(_points[0].X + 1, _points[0].Y + 1));

                            OnElementDescriptionChanged();
                            control.Invalidate();
                        }
                        CalculatePolygonCenter(ref _pCenter, _points);
                        bResult = true;
                        break;
                }

                control.Update();
                return bResult;
            }

            /// <summary>
            /// Hit test in the element's unrotated frame. The rotation grip, center, vertex handles
            /// and, when selected, the whole bounding box count first. A polyline is then tested
            /// segment by segment; any other shape is tested as a filled GDI polygon region.
            /// </summary>
            public override bool IsClicked(int x, int y)
            {
                Point[] pts = null;
                Point[] ptsCalc = null;
                Rectangle rectOrig = GetRect(true, true, true);
                Rectangle rectCalc = GetRect();

                x -= (rectOrig.X - rectCalc.X);
                y -= (rectOrig.Y - rectCalc.Y);

                pts = _points.AsPointArray();

                Point localPoint = new Point(x, y).RotatedAt(-GetAngle(), _pCenter);

                if (IsClickedIntoRotationGrip(GetRect(), localPoint))
                    return true;

                if (IsClickedIntoCenter(localPoint))
                    return true;

                if (IsOnSelectionHandle(localPoint.X, localPoint.Y))
                    return true;

                if (_bSelected)
                    return GetRect().Contains(localPoint);

                if (_vps == VisualPolyShape.POLYLINE)
                {
                    // Each segment becomes a quadrilateral around it, its ends pushed out by
                    // GetSelPos. For (0,0) to (10,0) with GetSelPos 3, xWidth becomes -3 and
                    // yWidth stays 3, giving (-3,0), (10,-3), (13,0) and (0,3).
                    for (int i = 0; i < _points.Count - 1; i++)
                    {
                        ptsCalc = new Point[4];

                        int xWidth = GetSelPos();
                        int yWidth = GetSelPos();

                        if (pts[i].X < pts[i + 1].X)
                            xWidth = -xWidth;

                        if (pts[i].Y < pts[i + 1].Y)
                            yWidth = -yWidth;

                        ptsCalc[0].X = pts[i].X + xWidth;
                        ptsCalc[0].Y = pts[i].Y;
                        ptsCalc[1].X = pts[i + 1].X;
                        ptsCalc[1].Y = pts[i + 1].Y - yWidth;
                        ptsCalc[2].X = pts[i + 1].X - xWidth;
                        ptsCalc[2].Y = pts[i + 1].Y;
                        ptsCalc[3].X = pts[i].X;
                        ptsCalc[3].Y = pts[i].Y + yWidth;

                        bool result = PtInPolygon(ptsCalc, localPoint);
                        if (result)
                            return result;
                    }

                    return false;
                }

                int wX, wY;

                // A two-vertex polygon has no area, so it is widened into a band about 2 pixels to
                // each side. For (0,0) to (10,10) both coordinates rise, so wX=-2, giving (-2,2),
                // (8,12), (12,8) and (2,-2), which lies across the diagonal.
                if (_points.Count == 2)
                {
                    wX = 2;
                    wY = 2;
                    ptsCalc = new Point[4];
                    if ((_points[1].X < _points[0].X && _points[1].Y < _points[0].Y) || (_points[1].X > _points[0].X && _points[1].Y > _points[0].Y))
                        wX = -2;
                    ptsCalc[0].X = pts[0].X + wX;
                    ptsCalc[0].Y = pts[0].Y + wY;
                    ptsCalc[1].X = pts[1].X + wX;
                    ptsCalc[1].Y = pts[1].Y + wY;
                    ptsCalc[2].X = pts[1].X - wX;
                    ptsCalc[2].Y = pts[1].Y - wY;
                    ptsCalc[3].X = pts[0].X - wX;
                    ptsCalc[3].Y = pts[0].Y - wY;
                    pts = ptsCalc;
                }


                else if (_points.Count < 2) return false;



                bool bResult = false;
                // Fill mode 1 is GDI's alternate mode; the region handle is deleted right after
                // the test so no GDI object remains.
                IntPtr pRgn = CreatePolygonRgn(pts, pts.Length, 1);

                bResult = PtInRegion(pRgn, localPoint.X, localPoint.Y) > 0;
                DeleteObject(pRgn);

                return bResult;
            }

            /// <summary>
            /// Picks the handle under the cursor and stores its index in _nModifyPoint and its grab
            /// offset (handle minus cursor) in _nXModify/_nYModify, which HandleMouse adds back on
            /// every message. Index -1 with zero offsets means nothing was hit.
            /// </summary>
            public override bool IsClickedToModify(int x, int y)
            {
                _nModifyPoint = -1;
                Rectangle rectOrig = GetRect(true, true, true);
                Rectangle rectCalc = GetRect();
                x -= (rectOrig.X - rectCalc.X);
                y -= (rectOrig.Y - rectCalc.Y);
                Point point = new Point(x, y).RotatedAt(-GetAngle(), _pCenter);

                // test if selection handle was selected
                if (IsClickedIntoRotationGrip(GetRect(), point))
                {
                    _nModifyPoint = RotationGripIndex;
                    return true;
                }
                else if (IsOnSelectionHandle(point.X, point.Y, out _nXModify, out _nYModify, out _nModifyPoint))
                    return true;


                // fire the Center
                long x1 = point.X - _pCenter.X;
                // The squares are computed in long so large differences cannot overflow int. The
                // center is hit within a radius of GetSelWidth.
                long y1 = point.Y - _pCenter.Y;
                if (x1 * x1 + y1 * y1 <= GetSelWidth() * GetSelWidth())
                {
                    _nXModify = _pCenter.X - point.X;
                    _nYModify = _pCenter.Y - point.Y;
                    _nModifyPoint = _points.Count;
                    return true;
                }

                // unable to match any handle point
                _nXModify = 0;
                _nYModify = 0;
                return false;
            }

            #region IGUIElem-Members (painting)

            /// <summary>
            /// Draws the handles inside a graphics transform rotated about the center, so vertices
            /// stored unrotated appear where the shape is drawn. The state is saved and restored so
            /// the rotation does not leak into later painting.
            /// </summary>
            public override void PaintSelection(Graphics g)
            {
                if (!_bSelected)
                    return;

                AssureSelectionPensAndBrushesSet();

                // use the Radius for domain of the Selection rectangle
                Rectangle rectOrig = GetRect(true, true, true);
                Rectangle rectCalc = GetRect();
                int x = rectOrig.X - rectCalc.X;
                int y = rectOrig.Y - rectCalc.Y;
                int nNeg = GetSelNeg();
                int nSize = GetSelWidth();

                GraphicsState state = g.Save();

                // rotate around the center of rotation
                g.RotateAtTransform(GetAngle(), _pCenter);

                Rectangle r = GetRect();
                PaintSelectionRect(g, r);
                PaintElementRotationGrip(g, r);

                for (int nIndex = 0; nIndex < _points.Count; nIndex++)
                {
                    // Each vertex handle is an inverse outline, an inner outline inset by one
                    // pixel and a transparent fill; first-selected elements use their own pens and
                    // brush.
                    g.DrawRectangle(_bFirstSelected ? _penFirstSelectionInverse : _penSelectionInverse, _points[nIndex].X - nNeg + x, _points[nIndex].Y - nNeg + y, nSize, nSize);
                    g.DrawRectangle(_bFirstSelected ? _penFirstSelection : _penSelection, _points[nIndex].X - nNeg + x + 1, _points[nIndex].Y - nNeg + y + 1, nSize - 2, nSize - 2);
                    g.FillRectangle(_bFirstSelected ? _brushFirstSelectionTransparent : _brushSelectionTransparent, _points[nIndex].X - nNeg + x, _points[nIndex].Y - nNeg + y, nSize, nSize);
                }
                base.PaintSelection(g);

                g.Restore(state);
            }

            #endregion

            #region Position information

            /// <summary>
            /// Placed directly after the center index (Count), so it moves whenever vertices are
            /// added or removed.
            /// </summary>
            protected override int RotationGripIndex => _points.Count + 1;

            private bool IsOnSelectionHandle(int x, int y)
            {
                return IsOnSelectionHandle(x, y, out _, out _, out _);
            }

            /// <summary>
            /// Only a selected element has vertex handles. The handle square spans GetSelNeg before
            /// to GetSelPos after each vertex, and on overlaps the lowest vertex index wins.
            /// </summary>
            private bool IsOnSelectionHandle(int x, int y, out int nModifyX, out int nModifyY, out int nModifyPoint)
            {
                Point pt = new Point(x, y);
                Rectangle rect = Rectangle.Empty;

                nModifyX = nModifyY = 0;
                nModifyPoint = -1;

                // point near one of the others
                if (!_bSelected)
                    return false;

                for (int i = 0; i < _points.Count; i++)
                {
                    rect.X = _points[i].X - GetSelNeg();
                    rect.Y = _points[i].Y - GetSelNeg();
                    rect.Width = GetSelPos() + GetSelNeg();
                    rect.Height = GetSelPos() + GetSelNeg();

                    if (rect.Contains(pt))
                    {
                        nModifyX = _points[i].X - x;
                        nModifyY = _points[i].Y - y;
                        nModifyPoint = i;
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// A position snapshot is produced only for a rotation-grip edit; any other edit
            /// returns null.
            /// </summary>
            protected override object DoCreatePositionInfoObject()
            {
                if (IsRotationGrip(_nModifyPoint))
                {
                    var pi = new PositionInfoRotatable();
                    FillPositionInfo(pi);
                    return pi;
                }

                return null;
            }

            internal override void ApplyPositionInfoObject(object positionInfo)
            {
                base.ApplyPositionInfoObject(positionInfo);
                OnElementDescriptionChanged();
            }

            #endregion

            #region Tree linked points

            /// <summary>
            /// Binds one vertex to its iX and iY members under a structured node. Reads and writes
            /// go through TypeSafeInteger, and each write also updates the matching property view
            /// item when one is shown.
            /// </summary>
            private class TreeLinkedPoint
            {
                private IVisualElemMember m_vemX;
                private IVisualElemMember m_vemY;
                private GenericVisualElem.VisualPolygon _owner = null;

                public TreeLinkedPoint(IStructuredTypeNode parentNode, GenericVisualElem.VisualPolygon owner)
                {
                    if (owner == null)
                        throw new ArgumentNullException("owner");

                    _owner = owner;
                    FillPointByParent(parentNode);
                }

                public void AssignPoint(Point ptSrc)
                {
                    X = ptSrc.X;
                    Y = ptSrc.Y;
                }

                public int X
                {
                    get
                    {
                        return GetIntValue(m_vemX);
                    }
                    set
                    {
                        SetIntValue(m_vemX, value);
                        if (PiX != null)
                            PiX.DataObject = m_vemX.Value;
                    }
                }

                public int Y
                {
                    get
                    {
                        return GetIntValue(m_vemY);
                    }
                    set
                    {
                        SetIntValue(m_vemY, value);
                        if (PiY != null)
                            PiY.DataObject = m_vemY.Value;
                    }
                }

                public IVisualElemMember MemberX
                {
                    get
                    {
                        return m_vemX;
                    }
                }

                public IVisualElemMember MemberY
                {
                    get
                    {
                        return m_vemY;
                    }
                }

                private static void SetIntValue(IVisualElemMember vem, int i)
                {
                    TypeSafeInteger tsi = new TypeSafeInteger(vem);
                    tsi.Assign(i);
                }

                private static int GetIntValue(IVisualElemMember vem)
                {
                    TypeSafeInteger tsi = new TypeSafeInteger(vem);
                    return tsi.AsInt;
                }

                /// <summary>
                /// A child that is not a basic node, or is named other than iX or iY, throws
                /// ArgumentException; the list catches it and leaves that point out. A member
                /// missing from the owner is created with the node's value, or 0.
                /// </summary>
                private void FillPointByParent(IStructuredTypeNode parentNode)
                {
                    foreach (ITypeNode node in (IEnumerable)parentNode)
                    {
                        IBasicTypeNode basicNode = node as IBasicTypeNode;
                        if (basicNode == null)
                            throw new ArgumentException("Invalid Structure for Point");

                        object defaultValue = basicNode.Value != null ? (object)basicNode.Value : 0;
                        if (node.Name == "iX")
                            m_vemX = _owner._owner.GetVisualElemMember(node.CompletePath, true, defaultValue);
                        else if (node.Name == "iY")
                            m_vemY = _owner._owner.GetVisualElemMember(node.CompletePath, true, defaultValue);
                        else
                            throw new ArgumentException("Invalid Structure for Point");
                    }
                }

                private IPropertyViewItem PiX
                {
                    get
                    {
                        return GetPropertyViewItem(m_vemX.Id);
                    }
                }

                private IPropertyViewItem PiY
                {
                    get
                    {
                        return GetPropertyViewItem(m_vemY.Id);
                    }
                }

                /// <summary>
                /// Returns null when the property view has no node for the member, so setters skip
                /// the view update.
                /// </summary>
                private IPropertyViewItem GetPropertyViewItem(long lId)
                {
                    IPropertyViewNode node = _owner._owner.GetPropertyViewNode(lId);
                    if (node == null)
                        return null;
                    return node.Item;
                }
            }

            /// <summary>
            /// Vertex wrappers in the same order as the children of the array root. Children that
            /// are not structured nodes are skipped, and the list is rebuilt completely on each
            /// IF_TYPENODE invalidation, so any TreeLinkedPoint held from before may no longer be
            /// in it.
            /// </summary>
            private class TreeLinkedPointList
            {
                private ArrayList m_alPoints = new ArrayList();
                private IDynamicArrayNode m_RootNode = null;
                private GenericVisualElem.VisualPolygon _owner = null;

                public TreeLinkedPointList(IDynamicArrayNode parentNode, GenericVisualElem.VisualPolygon owner)
                {
                    _owner = owner;
                    m_RootNode = parentNode;
                    FillListByParent();
                }

                public void Invalidate(InvalidationFlags ifFlags)
                {
                    if (ifFlags == InvalidationFlags.IF_TYPENODE)
                        FillListByParent();
                }

                /// <summary>
                /// Rebinds the list to another array root and rebuilds it at once.
                /// </summary>
                public void Invalidate(IDynamicArrayNode newParent)
                {
                    m_RootNode = newParent;
                    Invalidate(InvalidationFlags.IF_TYPENODE);
                }

                public int Count
                {
                    get
                    {
                        return m_alPoints.Count;
                    }
                }

                public TreeLinkedPoint this[int index]
                {
                    get
                    {
                        return (TreeLinkedPoint)m_alPoints[index];
                    }
                }

                public Point[] AsPointArray()
                {
                    Point[] pts = new Point[Count];
                    for (int i = 0; i < pts.Length; i++)
                        pts[i] = new Point(this[i].X, this[i].Y);
                    return pts;
                }

                private void FillListByParent()
                {
                    m_alPoints.Clear();
                    foreach (ITypeNode node in (IEnumerable)m_RootNode)
                    {
                        IStructuredTypeNode pointNode = node as IStructuredTypeNode;
                        if (pointNode == null)
                            continue;

                        try
                        {
                            m_alPoints.Add(new TreeLinkedPoint(pointNode, _owner));
                        }
                        catch (ArgumentException)
                        {
                        }
                    }
                }
            }

            #endregion

            /// <summary>
            /// Only POLYLINE changes behavior in this code, switching IsClicked to per-segment
            /// bands.
            /// </summary>
            public enum VisualPolyShape
            {
                POLYGON = 0,
                POLYLINE = 1,
                POLYBEZIERS = 2,
            }
        }
        #region VisualRectElem class

        internal partial class VisualRectElem : RotatableVisualElem
        {
            /// <summary>
            /// Static, so shared by all rectangle elements.
            /// </summary>
            private static int s_nXStart, s_nYStart;
            private int _iWidthDefault;
            private int _iHeightDefault;
            public event VisualElementRectangleChangedHandler RectangleChanged;

            private IVisualElemMember _vemX = null;
            private IVisualElemMember _vemY = null;
            private IVisualElemMember _vemWidth = null;
            private IVisualElemMember _vemHeight = null;

            /// <summary>
            /// Size and offsets of the dragging symbol. DRAGGING_SYMBOL_OFFSET_X also serves as the
            /// default for both the X and Y members in Initialize.
            /// </summary>
            private const int DRAGGING_SYMBOL_WIDTH_AND_HIGHT = 17;
            private const int DRAGGING_SYMBOL_OFFSET_X = 10;
            private const int DRAGGING_SYMBOL_OFFSET_Y = -8;

            /// <summary>
            /// Fixed grip index; the center uses 9 in IsClickedToModify.
            /// </summary>
            protected override int RotationGripIndex { get; } = 8;
            /// <summary>
            /// True when the center sat at the rectangle's midpoint at construction.
            /// </summary>
            private bool CenterIsCentered { get; set; } = true;

            #region construction
            public VisualRectElem(GenericVisualElem owner, IVisualElemMemberList memberList, bool bInit) :
                base(owner, memberList, bInit)
            {
                Initialize(owner, bInit, 150, 30);
            }
            public VisualRectElem(GenericVisualElem owner, IVisualElemMemberList memberList, bool bInit, int iWidth, int iHeight) :
                base(owner, memberList, bInit)
            {
                Initialize(owner, bInit, iWidth, iHeight);
            }
            /// <summary>
            /// Gets or creates the four position members with the given defaults. With bInit it
            /// places the rectangle at the origin and centers the pivot, so 150x30 gives a center
            /// at (75,15). It then records whether the center lies at the rectangle's midpoint.
            /// </summary>
            private void Initialize(GenericVisualElem owner, bool bInit, int iWidth, int iHeight)
            {
                _vemX = owner.GetVisualElemMember("m_StaticPosition.iX", true, DRAGGING_SYMBOL_OFFSET_X);
                _vemY = owner.GetVisualElemMember("m_StaticPosition.iY", true, DRAGGING_SYMBOL_OFFSET_X);
                _vemWidth = owner.GetVisualElemMember("m_StaticPosition.iWidth", true, iWidth);
                _vemHeight = owner.GetVisualElemMember("m_StaticPosition.iHeight", true, iHeight);
                _iWidthDefault = iWidth;  // use default values for these two, because the m_Rect's width and height are still 0
                _iHeightDefault = iHeight;
                if (bInit)
                {
                    SetRect(0, 0, _iWidthDefault, _iHeightDefault, 0);
                    _pCenter = new Point(_iWidthDefault / 2, _iHeightDefault / 2);
                    UpdateCenterNodes();
                }
                var rect = GetRect();
                CenterIsCentered = (_pCenter == new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2));
            }

            #endregion construction

            #region IGUIElem-Members (painting)

            /// <summary>
            /// Ignores every invalidation flag.
            /// </summary>
            public override void Invalidate(InvalidationFlags ifFlags)
            {
            }

            #endregion

            #region IGUIElem Members

            /// <summary>
            /// Tests the eight rectangle handles first, then the center within half the selection
            /// width. GetSelWidth()/2 uses integer division before squaring, so a width of 9 gives
            /// a radius of 4. A center hit uses index 9 and stores the grab offset.
            /// </summary>
            public override bool IsClickedToModify(int x, int y)
            {
                if (IsOnRectSelectionHandle(x, y, out _nXModify, out _nYModify, out _nModifyPoint))
                    return true;

                // fire the Center
                long x1 = x - _pCenter.X;
                long y1 = y - _pCenter.Y;
                if (x1 * x1 + y1 * y1 <= GetSelWidth() / 2 * (GetSelWidth() / 2))
                {
                    _nXModify = _pCenter.X - x;
                    _nYModify = _pCenter.Y - y;
                    _nModifyPoint = 9;
                    return true;
                }

                return false;
            }

            #endregion

        }
        #endregion

    }
}
