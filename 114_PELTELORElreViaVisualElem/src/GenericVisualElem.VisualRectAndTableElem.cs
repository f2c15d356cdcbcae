/*
 * Implements a rotatable rectangle element and a table element built on it. The rectangle is kept
 * in the owner's X, Y, Width and Height members, and a rotation center `_pCenter` sits beside it.
 * Creation by mouse snaps every point to the grid and grows the rectangle from the press point.
 * Editing takes a handle index in `_nModifyPoint`, maps mouse points between screen space and the
 * element's unrotated frame, and reshapes the rectangle through `UpdateRect`. That step re-derives
 * the center, fires `RectangleChanged` and mirrors the values into any property view items.
 * Selection painting, hit testing and cursors use the same rotation about `_pCenter`, and position
 * info objects snapshot and restore the rectangle.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem.VisualArea;
namespace PELTELOR.ElreVia.VisualElem {
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.VisualElem.VisualEditActions;
    using PELTELOR.ElreVia.VisualElem.ComplexPropertyChangeListener;
    #region VisualElem.GenericVisualElem
    public partial class GenericVisualElem : GenericObject2, IVisualElem20, IVisualElem19, IVisualElem18, IVisualElem17, IVisualElem16, IVisualElem15, IVisualElem14, IVisualElem13, IVisualElem12, IVisualElem11, IVisualElem10, IVisualElem9, IVisualElem8, IVisualElem7, IVisualElem6, IVisualElem5, IVisualElem4, IVisualElem3, IVisualElem2, IVisualElem, IGenericObject, IArchivable, ICloneable, IComparable, IVisualElemMemberProvider, IVisualElemSpecialPainting, IVisualElemUndoRedo {
        #region VisualRectElem
        internal partial class VisualRectElem : RotatableVisualElem {
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1805:DoNotInitializeUnnecessarily")]
            private static Rectangle s_rRect = Rectangle.Empty;
            /// <summary>
            /// Static scratch rectangle shared by every instance: `HandleMouseOnCreate` builds the
            /// new element's bounds in it, and `PaintSelection` overwrites it with the current
            /// bounds before drawing.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1805:DoNotInitializeUnnecessarily")]
            private static Rectangle _rRect = Rectangle.Empty;
            /// <summary>
            /// Drives creation by mouse: the press fixes the start corner, each move stretches the
            /// rectangle from there to the cursor, and release or cancel fixes the final bounds. It
            /// returns true only for release or cancel, which ends creation; press and move return
            /// false.
            /// </summary>
            public override bool HandleMouseOnCreate(Control control, MessageType mtType, int x, int y) {
                bool result = false;
                int xGridPoint = x;
                int yGridPoint = y;
                // Snap the raw mouse position before any case uses it, so the start point and
                // every later size lie on grid points.
                GetNextGridPoint(ref xGridPoint, ref yGridPoint);
                x = xGridPoint;
                y = yGridPoint;
                switch (mtType) {
                    case MessageType.DownEvent:
                        // The start point is stored in the shared static fields, so a move or
                        // release reads the same origin that this press set. The 1 by 1 rectangle
                        // gives the element a visible extent right away.
                        s_pLast.X = _rRect.X = s_nXStart = x;
                        s_pLast.Y = _rRect.Y = s_nYStart = y;
                        _rRect.Width = 1;
                        _rRect.Height = 1;
                        CalculateRectCenter(ref _pCenter, _rRect);
                        SetRect(
                            _rRect.X,
                            _rRect.Y,
                            _rRect.Width,
                            _rRect.Height,
                            0
                        );
                        OnElementDescriptionChanged();
                        control.Invalidate();
                        result = false;
                        break;
                    case MessageType.MoveEvent:
                        result = false;
                        // Skip the update when the snapped point has not changed since the last
                        // handled event, so that small mouse moves within one grid cell cause no
                        // redundant repaint.
                        if (s_pLast.X == x && s_pLast.Y == y) {
                            break;
                        }
                        s_pLast.X = x;
                        s_pLast.Y = y;
                        _rRect.X = s_nXStart;
                        _rRect.Y = s_nYStart;
                        // Width and height are measured from the start point and go negative when
                        // dragging up or left of it. For a start of (100,50) and a cursor at
                        // (80,60), the rectangle is X=100, Y=50, Width=-20, Height=10 until it is
                        // normalized on release.
                        _rRect.Width = x - s_nXStart;
                        _rRect.Height = y - s_nYStart;
                        CalculateRectCenter(ref _pCenter, _rRect);
                        SetRect(
                            _rRect.X,
                            _rRect.Y,
                            _rRect.Width,
                            _rRect.Height,
                            0
                        );
                        OnElementDescriptionChanged();
                        control.Invalidate();
                        break;
                    // Cancel finishes the same way as release, so the element keeps the bounds
                    // reached so far.
                    case MessageType.UpEvent:
                    case MessageType.CancelEvent:
                        _rRect.X = s_nXStart;
                        _rRect.Y = s_nYStart;
                        _rRect.Width = x - s_nXStart;
                        _rRect.Height = y - s_nYStart;
                        NormalizeRect(ref _rRect);
                        // Worked case for a single click: with a click at (100,50) and defaults of
                        // 40 by 20, the rectangle becomes (80,40,40,20), which is centered on the
                        // click point.
                        if (_rRect.Width == 0 && _rRect.Height == 0) {
                            // If there was only one click set a default size.
                            _rRect.X -= _iWidthDefault / 2;
                            _rRect.Y -= _iHeightDefault / 2;
                            _rRect.Width = _iWidthDefault;
                            _rRect.Height = _iHeightDefault;
                        }
                        CalculateRectCenter(ref _pCenter, _rRect);
                        SetRect(
                            _rRect.X,
                            _rRect.Y,
                            _rRect.Width,
                            _rRect.Height,
                            0
                        );
                        OnElementDescriptionChanged();
                        control.Invalidate();
                        // True tells the caller that creation is complete.
                        result = true;
                        break;
                }
                return result;
            }
            /// <summary>
            /// Picks the cursor for the handle being dragged. Rotation grips get the rotation
            /// cursor. Index 9 gets the cross cursor only while the angle is 0 and the no-entry
            /// cursor otherwise. Every other index gets a resize cursor that is corrected for
            /// rotation.
            /// </summary>
            public override Cursor GetModifyCursor() {
                if (IsRotationGrip(_nModifyPoint)) {
                    return RotatableVisualElem.RotationCursor;
                } else if (_nModifyPoint == 9) {
                    return (GetAngle() == 0)
                        ? VisualElem.RotatedCrossCursor
                        : Cursors.No;
                } else {
                    return GetRectCursor(_nModifyPoint);
                }
            }
            private Cursor GetRectCursor(int nPoint) {
                // Shifts the handle index by the rotation in steps of 45 degrees, so the arrow
                // follows the handle's direction on screen. With handle 1 at 90 degrees, 90/45 = 2
                // and (1+2)%8 = 3, so handle 3's cursor is shown. At 100 degrees, 100/45 = 2.22
                // rounds to 2 as well.
                int nVisiblePoint =
                    (nPoint + (int)Math.Round(GetAngle() % 360 / 45d)) % 8;
                switch ((VisualElem.RectEditPoint)nVisiblePoint) {
                    case VisualElem.RectEditPoint.TopLeft:
                    case VisualElem.RectEditPoint.BottomRight:
                        return Cursors.SizeNWSE;
                    case VisualElem.RectEditPoint.TopRight:
                    case VisualElem.RectEditPoint.BottomLeft:
                        return Cursors.SizeNESW;
                    case VisualElem.RectEditPoint.Right:
                    case VisualElem.RectEditPoint.Left:
                        return Cursors.SizeWE;
                    case VisualElem.RectEditPoint.Top:
                    case VisualElem.RectEditPoint.Bottom:
                        return Cursors.SizeNS;
                    default:
                        // Any resulting index that matches none of the eight cases ends here with
                        // an exception.
                        throw new ArgumentException(
                            "Invalid Pointindex for GetRectCursor"
                        );
                }
            }
            /// <summary>
            /// Returns the four members that hold the position, in the order X, Y, Width, Height.
            /// </summary>
            public override IVisualElemMember[] GetPositionMembers() {
                IVisualElemMember[] ret = new VisualElemMember[4];
                ret[0] = _vemX;
                ret[1] = _vemY;
                ret[2] = _vemWidth;
                ret[3] = _vemHeight;
                return ret;
            }
            /// <summary>
            /// Reads the stored, unrotated rectangle straight from the four members, without the
            /// group border widening that `GetRect(true, true, true)` applies.
            /// </summary>
            public override Rectangle GetRect() {
                TypeSafeInteger tsiX = new TypeSafeInteger(_vemX);
                TypeSafeInteger tsiY = new TypeSafeInteger(_vemY);
                TypeSafeInteger tsiWidth = new TypeSafeInteger(_vemWidth);
                TypeSafeInteger tsiHeight = new TypeSafeInteger(_vemHeight);
                return new Rectangle(
                    tsiX.AsInt,
                    tsiY.AsInt,
                    tsiWidth.AsInt,
                    tsiHeight.AsInt
                );
            }
            /// <summary>
            /// Moves the element without resizing it. X and Y shift by the offsets, and the
            /// rotation center shifts by the same amount so that it keeps its place relative to the
            /// rectangle. Then `UpdateCenterNodes` runs for the new center.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int")]
            public override void Offset(int xOffset, int yOffset) {
                TypeSafeInteger tsiX = new TypeSafeInteger(_vemX);
                TypeSafeInteger tsiY = new TypeSafeInteger(_vemY);
                _vemX.Value = tsiX + xOffset;
                _vemY.Value = tsiY + yOffset;
                // Each property view item is updated only if it exists, so a visible property grid
                // shows the new position.
                if (PiX != null) PiX.DataObject = _vemX.Value;
                if (PiY != null) PiY.DataObject = _vemY.Value;
                _pCenter.X += xOffset;
                _pCenter.Y += yOffset;
                UpdateCenterNodes();
            }
            /// <summary>
            /// Reports the active handle index and its screen position, measured on the rectangle
            /// widened by group borders. It then lets the width/height listener switch the
            /// orientation member to match the current aspect, and rebuilds the owner's property
            /// tree when that member changed.
            /// </summary>
            public override void GetModifyPoint(out int nModifyPoint, out Point pElemPoint) {
                nModifyPoint = _nModifyPoint;
                Rectangle rect = GetRect(true, true, true); // includes group borders, if applicable
                Point elemPoint = Point.Empty;
                GetRectModifyPoint(rect, ref elemPoint, _nModifyPoint);
                pElemPoint = elemPoint;
                if (
                    WidthHeightComplexPropertyChangeListener.AdjustOrientationMember(
                        _owner,
                        rect.Width,
                        rect.Height)
                ) {
                    _owner.CreatePropertyTree();
                }
            }
            /// <summary>
            /// Writes a new rectangle into the four members through `TypeSafeInteger.Assign`, then
            /// raises the description-changed notification. The center is not touched here.
            /// </summary>
            public override void SetRect(int x, int y, int width, int height) {
                TypeSafeInteger tsiX = new TypeSafeInteger(_vemX);
                TypeSafeInteger tsiY = new TypeSafeInteger(_vemY);
                TypeSafeInteger tsiWidth = new TypeSafeInteger(_vemWidth);
                TypeSafeInteger tsiHeight = new TypeSafeInteger(_vemHeight);
                tsiX.Assign(x);
                tsiY.Assign(y);
                tsiWidth.Assign(width);
                tsiHeight.Assign(height);
                // Property view items are refreshed only when all four are present; if any one is
                // missing, none of them is updated.
                if (
                    PiX != null
                    && PiY != null
                    && PiWidth != null
                    && PiHeight != null
                ) {
                    PiX.DataObject = _vemX.Value;
                    PiY.DataObject = _vemY.Value;
                    PiWidth.DataObject = _vemWidth.Value;
                    PiHeight.DataObject = _vemHeight.Value;
                }
                OnElementDescriptionChanged();
            }
            /// <summary>
            /// Scales width and height by the given factors. A negative factor mirrors along that
            /// axis, and the force flags request mirroring even for positive factors. The handle
            /// index is then mirrored to match and the center nodes are updated.
            /// </summary>
            public override void StretchElem(
                double xFactor,
                double yFactor,
                bool bForceMirrorX,
                bool bForceMirrorY
            ) {
                TypeSafeInteger tsiWidth = new TypeSafeInteger(_vemWidth);
                TypeSafeInteger tsiHeight = new TypeSafeInteger(_vemHeight);
                bool bMirrorXAxis = bForceMirrorX;
                bool bMirrorYAxis = bForceMirrorY;
                // For a negative factor, the position moves by width times the factor and the
                // width becomes width times its absolute value. For X=10, Width=20 and xFactor=-2,
                // X becomes 10 + 20 * -2 = -30 and Width becomes 40, so the new rectangle ends at
                // the old left edge.
                if (xFactor < 0) {
                    TypeSafeInteger tsiX = new TypeSafeInteger(_vemX);
                    double xPos = -1 * xFactor;
                    tsiX.Assign(tsiX + (tsiWidth * xFactor));
                    _vemWidth.Value = tsiWidth * xPos;
                    bMirrorXAxis = true;
                } else {
                    _vemWidth.Value = tsiWidth * xFactor;
                }
                if (yFactor < 0) {
                    TypeSafeInteger tsiY = new TypeSafeInteger(_vemY);
                    double yPos = -1 * yFactor;
                    tsiY.Assign(tsiY + (tsiHeight * yFactor));
                    _vemHeight.Value = tsiHeight * yPos;
                    bMirrorYAxis = true;
                } else {
                    _vemHeight.Value = tsiHeight * yFactor;
                }
                // Must run before the property items are refreshed, so that the handle index and
                // the new geometry describe the same mirrored shape.
                MirrorModifyPoint(bMirrorXAxis, bMirrorYAxis);
                // A width or height that reads 0 here is replaced by 1, so a stretch by a factor
                // near zero does not leave an empty element.
                if (tsiHeight.AsInt == 0) _vemHeight.Value = 1;
                if (tsiWidth.AsInt == 0) _vemWidth.Value = 1;
                if (
                    PiX != null
                    && PiY != null
                    && PiWidth != null
                    && PiHeight != null
                ) {
                    PiX.DataObject = _vemX.Value;
                    PiY.DataObject = _vemY.Value;
                    PiWidth.DataObject = _vemWidth.Value;
                    PiHeight.DataObject = _vemHeight.Value;
                }
                UpdateCenterNodes();
            }
            /// <summary>
            /// Hit test in this order: selection handles in screen coordinates, then the rotation
            /// grip, the center mark, the drag symbol (GroupBox only), and finally the body of the
            /// rectangle.
            /// </summary>
            public override bool IsClicked(int x, int y) {
                if (IsOnRectSelectionHandle(x, y)) return true;
                // Rotating the click by the negative angle about the center puts it into the
                // element's unrotated frame. That lets the grip, center and body tests compare it
                // against an axis-aligned rectangle.
                Point p = new Point(x, y)
                    .RotatedAt(-GetAngle(), _pCenter);
                Rectangle rect = GetRect(true, true, true);
                if (IsClickedIntoRotationGrip(rect, p)) return true;
                if (IsClickedIntoCenter(p)) return true;
                // Only an element whose owner is named "GroupBox" has a drag symbol, matching
                // where `PaintSelection` draws it.
                if(_owner._stName.Equals("GroupBox")) {
                    if(IsClickedIntoDragSymbol(rect,p)) {
                        return true;
                    }
                }
                return rect.Contains(p);
            }
            /// <summary>
            /// Computes a handle's position in the unrotated frame: rotation grips come from the
            /// grip layout and other indexes from the base class. The result is then rotated into
            /// screen coordinates, so callers receive positions where the handles appear on screen.
            /// </summary>
            protected override void GetRectModifyPoint(
                Rectangle rect,
                ref Point point,
                int nPoint
            ) {
                if (IsRotationGrip(nPoint)) {
                    RotationGripPoints rgp = GetRotationGripPosition(
                        rect,
                        _pCenter
                    );
                    point = rgp.Grip;
                } else base.GetRectModifyPoint(rect, ref point, nPoint);
                // Applied to both kinds of handle, so a grip and a resize handle come back in the
                // same screen space.
                point = point.RotatedAt(GetAngle(), _pCenter);
            }
            /// <summary>
            /// Inverse of `GetRectModifyPoint`. A rotation grip turns the element so that the grip
            /// follows `point`, and returns true. For any other index, the screen point is rotated
            /// back into the unrotated frame and the base class edits `rect`.
            /// </summary>
            protected override bool SetRectModifyPoint(
                ref Rectangle rect,
                ref Point point,
                int nPoint
            ) {
                if (IsRotationGrip(nPoint)) {
                    RotationGripPoints rgp = GetRotationGripPosition(
                        rect,
                        _pCenter
                    );
                    Rotate(_pCenter, rgp.Grip, point);
                    return true;
                } else {
                    // The base class works on axis-aligned rectangles, so the point must be
                    // unrotated first, or a drag on a rotated element would resize along the wrong
                    // axes.
                    point = point.RotatedAt(-GetAngle(), _pCenter);
                    return base.SetRectModifyPoint(ref rect, ref point, nPoint);
                }
            }
            /// <summary>
            /// Moves a handle by an offset without mouse tracking. It takes the handle's current
            /// screen position on the stored rectangle, adds the offsets, and routes the result
            /// through the same `UpdateRect` path that mouse dragging uses.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int")]
            public override void ModifyPoint(
                int nModifyPoint,
                int xOffset,
                int yOffset,
                Point pElemPoint,
                ModifyPointAction modifyPointAction
            ) {
                // the point thats currently modified
                Point p = Point.Empty;
                GetRectModifyPoint(GetRect(), ref p, nModifyPoint);
                // offset the point
                p.X += xOffset;
                p.Y += yOffset;
                UpdateRect(p, nModifyPoint);
            }
            /// <summary>
            /// After a resize in the unrotated frame, keeps the corner that did not move fixed on
            /// screen. When `CenterIsCentered` is set, it finds the pinned corner, rotates its old
            /// position about the old center to get its screen location, and subtracts the rotated
            /// vector from the new center to that corner. The new center is placed there and the
            /// location rebuilt from it. In all cases, the center then has the change in the
            /// rectangle's location subtracted from it.
            /// </summary>
            protected override void UpdateRectPosition(
                ref Rectangle rect,
                Rectangle oldRect
            ) {
                // If rect not changed return
                if (rect == oldRect) return;
                // Initialize the parameters of the rotation
                short angle = (short)GetAngle(); // in degrees
                // Calculate the rotation parameters
                PaintRectangle pr = (PaintRectangle)rect;
                PaintRectangle oldPr = (PaintRectangle)oldRect;
                // Vector from the center of the new rectangle to its top-left corner, before
                // rotation. It is reused to derive the location from the new center.
                DrawingVector v = new DrawingVector(
                    -rect.Width / 2,
                    -rect.Height / 2
                ); // from center to TopLeft
                Point center = _pCenter;
                if (CenterIsCentered) {
                    // Worked case at angle 0: the old rectangle (0,0,10,10) is resized to
                    // (0,0,20,20). The top-left (0,0) is pinned, `toCenter` is (-10,-10), so the
                    // center becomes (10,10) and the location stays (0,0).
                    if (pr.ptTopLeft == oldPr.ptTopLeft) { // TopLeft pinned
                        VisuPoint vp = VisuRotatePointAt(((VisuPaintRect)oldPr).ptTopLeft, angle, (VisuPoint)_pCenter);
                        DrawingVector toCenter = v.Rotate(angle);
                        center = (Point)vp - toCenter;
                    } else if (pr.ptTopRight == oldPr.ptTopRight) { // TopRight pinned
                        VisuPoint vp = VisuRotatePointAt(((VisuPaintRect)oldPr).ptTopRight, angle, (VisuPoint)_pCenter);
                        // Right and bottom half sizes are rounded up while left and top use
                        // truncating division, so the two halves always add up to the full size.
                        // For a width of 9, the left half is -9/2 = -4 and the right half is
                        // ceil(4.5) = 5.
                        DrawingVector toCenter = new DrawingVector(
                            (int)Math.Ceiling(rect.Width / 2d),
                            -rect.Height / 2
                        ).Rotate(angle);
                        center = (Point)vp - toCenter;
                    } else if (pr.ptBottomRight == oldPr.ptBottomRight) { // BottomRight pinned
                        VisuPoint vp = VisuRotatePointAt(((VisuPaintRect)oldPr).ptBottomRight, angle, (VisuPoint)_pCenter);
                        DrawingVector toCenter = new DrawingVector(
                            (int)Math.Ceiling(rect.Width / 2d),
                            (int)Math.Ceiling(rect.Height / 2d)
                        ).Rotate(angle);
                        center = (Point)vp - toCenter;
                    } else if (pr.ptBottomLeft == oldPr.ptBottomLeft) { // BottomLeft pinned
                        VisuPoint vp = VisuRotatePointAt(((VisuPaintRect)oldPr).ptBottomLeft, angle, (VisuPoint)_pCenter);
                        DrawingVector toCenter = new DrawingVector(
                            -rect.Width / 2,
                            (int)Math.Ceiling(rect.Height / 2d)
                        ).Rotate(angle);
                        center = (Point)vp - toCenter;
                    } // else the default for center
                    // Calculate the new location and center for the rect
                    rect.Location = center + v;
                }
                // Calculate the new center
                _pCenter = center - rect.Location.Subtract(oldRect.Location); // in rotated CS
            }
            /// <summary>
            /// Drags the active handle. Mouse coordinates are shifted from the widened rectangle
            /// into the stored one, offset by the saved handle offsets, clamped to non-negative
            /// values, and snapped to the grid. Press starts the drag, moves update while dragging,
            /// and release finishes it and returns true.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int")]
            public override bool HandleMouse(
                Control control,
                MessageType mtType,
                int x,
                int y
            ) {
                bool result = false;
                // With no active handle (negative index), there is nothing to drag, and the
                // interaction reports itself finished at once.
                if (_nModifyPoint < 0) return true;
                Rectangle rect = GetRect(true, true, true);
                Rectangle refRect = GetRect();
                // Removes the group border offset between the widened and the stored rectangle,
                // because `UpdateRect` works on the stored one.
                x -= (rect.X - refRect.X);
                y -= (rect.Y - refRect.Y);
                // Negative coordinates are clamped to 0 before snapping, so a drag past the left
                // or top of the canvas stops at the edge.
                int xPoint = Math.Max(x + _nXModify, 0);
                int yPoint = Math.Max(y + _nYModify, 0);
                GetNextGridPoint(ref xPoint, ref yPoint);
                var pnt = new Point(xPoint, yPoint);
                switch (mtType) {
                    case MessageType.DownEvent:
                        s_pLast = pnt;
                        UpdateRect(pnt);
                        control.Invalidate();
                        _dsDragState = DragState.Start;
                        result = false;
                        break;
                    case MessageType.MoveEvent:
                        result = false;
                        // Repeated events at the same snapped point are ignored, which avoids
                        // recomputing and repainting unchanged geometry.
                        if (s_pLast.X == pnt.X && s_pLast.Y == pnt.Y) {
                            break;
                        }
                        // Moves count only after a press has set the drag state to `Start` or
                        // `Calc`, so a move without a preceding press changes nothing.
                        if (
                            _dsDragState == DragState.Start
                            || _dsDragState == DragState.Calc
                        ) {
                            s_pLast = pnt;
                            UpdateRect(pnt);
                            control.Invalidate();
                        }
                        break;
                    // Release completes the drag only if one is in progress. It then sets the
                    // state to `Stop`, so later moves are ignored until the next press.
                    case MessageType.UpEvent:
                        if (
                            _dsDragState == DragState.Start
                            || _dsDragState == DragState.Calc
                        ) {
                            _dsDragState = DragState.Stop;
                            UpdateRect(pnt);
                            OnElementDescriptionChanged();
                            control.Invalidate();
                            result = true;
                            break;
                        } else result = false;
                        break;
                }
                // Forces the invalidated area to repaint now instead of waiting for the message
                // queue, so the handle tracks the mouse.
                control.Update();
                return result;
            }
            /// <summary>
            /// After the center is set from outside, the flag records whether it matches the
            /// rectangle's midpoint, computed with integer division. For the rectangle (0,0,9,9),
            /// the midpoint is (4,4).
            /// </summary>
            internal override void CenterModifiedFromOutside() {
                    base.CenterModifiedFromOutside();
                    Rectangle r = GetRect();
                    CenterIsCentered = ( _pCenter == new Point(
                        r.X + r.Width / 2,
                        r.Y + r.Height / 2
                    ) );
            }
            /// <summary>
            /// Applies a drag to the handle stored in `_nModifyPoint`.
            /// </summary>
            private void UpdateRect(Point p) {
                UpdateRect(p, _nModifyPoint);
            }
            /// <summary>
            /// Applies a new screen position `p` for the given handle to a copy of the current
            /// rectangle. The old rectangle and angle are kept for the change notification, which
            /// reports the angle as read after the edit.
            /// </summary>
            private void UpdateRect(Point p, int modifyPoint) {
                Rectangle rOld = GetRect();
                Rectangle rNew = GetRect();
                int angleOld = GetAngle();
                // When the modify-point step returns false and the element is unrotated, `p`
                // becomes the new center, and the centered flag is cleared if it moved. When it
                // returns true, the position is corrected so the pinned corner stays put.
                if (!SetRectModifyPoint(ref rNew, ref p, modifyPoint)) {
                    // not a Rect Modifypoint (i.e. some rotation grip)
                    if (angleOld == 0) {
                        // handle detachment of unrotated center from rect center
                        if (_pCenter != p) CenterIsCentered = false;
                        _pCenter = p;
                        UpdateCenterNodes();
                    }
                } else UpdateRectPosition(ref rNew, rOld);
                // Called for every update, but it fires the event only when the rectangle or angle
                // actually changed.
                OnRectangleChanged(
                    rOld,
                    rNew,
                    angleOld,
                    GetAngle()
                );
            }
            /// <summary>
            /// Re-sets the centered flag when the center lands on the new midpoint; it never clears
            /// the flag. It then notifies listeners of a real change in bounds or angle.
            /// </summary>
            private void OnRectangleChanged(
                Rectangle rOld,
                Rectangle rNew,
                int angleOld,
                int angleNew
            ) {
                if (_pCenter == new Point(
                    rNew.X + rNew.Width / 2,
                    rNew.Y + rNew.Height / 2
                )) CenterIsCentered = true;
                // Rotation alone leaves the bounds unchanged, so the angle is compared too, and a
                // pure rotation still raises the event.
                if (!rOld.Equals(rNew) || !(angleOld == angleNew)) {
                    RectangleChanged?.Invoke(
                        this,
                        new VisualElementRectangleChangedEventArgs(
                            rOld,
                            rNew
                        )
                    );
                    // Repainting on each edit step happens only when `RepaintDuringRectangleEdit`
                    // is set.
                    if (RepaintDuringRectangleEdit) {
                        OnElementDescriptionChanged();
                    }
                }
            }
            #region Internal supplement to System.Drawing
            /// <summary>
            /// A point with 16-bit coordinates, used for the center pinning math in
            /// `UpdateRectPosition`. Casting from int keeps the value only when it lies in the
            /// range -32768 to 32767.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames")]
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1715:IdentifiersShouldHaveCorrectPrefix")]
            private struct VisuPoint {
                public short X;
                public short Y;
                public VisuPoint(short X, short Y) { this.X = X; this.Y = Y; }
                public static explicit operator VisuPoint(Point p) => new VisuPoint((short)p.X, (short)p.Y);
                public static explicit operator VisuPoint(Size s) => new VisuPoint((short)s.Width, (short)s.Height);
                public static explicit operator Point(VisuPoint p) => new Point((int)p.X, (int)p.Y);
                public static bool operator ==(VisuPoint left, VisuPoint right) => left.X == right.X && left.Y == right.Y;
                public static bool operator !=(VisuPoint left, VisuPoint right) => !(left == right);
                /// <summary>
                /// Equality compares both coordinates, and the hash combines them, so equal points
                /// hash equally.
                /// </summary>
                public override bool Equals(object obj) => obj is VisuPoint && this == (VisuPoint)obj;
                [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int")]
                public override int GetHashCode() => X.GetHashCode() ^ Y.GetHashCode();
            }
            /// <summary>
            /// The four corners of a rectangle in 16-bit points, derived from the top-left and
            /// bottom-right corners.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames")]
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1715:IdentifiersShouldHaveCorrectPrefix")]
            private struct VisuPaintRect {
                public VisuPoint ptTopLeft;
                public VisuPoint ptTopRight;
                public VisuPoint ptBottomRight;
                public VisuPoint ptBottomLeft;
                /// <summary>
                /// The other two corners combine one coordinate from each given corner. For
                /// top-left (2,3) and bottom-right (12,8), the top-right is (12,3) and the
                /// bottom-left is (2,8).
                /// </summary>
                public VisuPaintRect(
                    VisuPoint ptTopLeft,
                    VisuPoint ptBottomRight
                ) {
                    this.ptTopLeft = ptTopLeft;
                    this.ptTopRight = new VisuPoint(ptBottomRight.X, ptTopLeft.Y);
                    this.ptBottomRight = ptBottomRight;
                    this.ptBottomLeft = new VisuPoint(ptTopLeft.X, ptBottomRight.Y);
                }
                /// <summary>
                /// The bottom-right corner is `Location + Size`, which is the exclusive
                /// `Right`/`Bottom` edge of the rectangle.
                /// </summary>
                public static explicit operator VisuPaintRect(Rectangle r) => new VisuPaintRect((VisuPoint)r.Location, (VisuPoint)(r.Location + r.Size));
                public static explicit operator VisuPaintRect(PaintRectangle r) => new VisuPaintRect((VisuPoint)r.ptTopLeft, (VisuPoint)r.ptBottomRight);
            }
            /// <summary>
            /// Corner form of a rectangle with int coordinates. `UpdateRectPosition` compares old
            /// and new corners to find the one that a resize left unchanged.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames")]
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1715:IdentifiersShouldHaveCorrectPrefix")]
            private struct PaintRectangle {
                public Point ptTopLeft;
                public Point ptTopRight;
                public Point ptBottomRight;
                public Point ptBottomLeft;
                public PaintRectangle(Point ptTopLeft, Point ptBottomRight) {
                    this.ptTopLeft = ptTopLeft;
                    this.ptTopRight = new Point(ptBottomRight.X, ptTopLeft.Y);
                    this.ptBottomRight = ptBottomRight;
                    this.ptBottomLeft = new Point(ptTopLeft.X, ptBottomRight.Y);
                }
                /// <summary>
                /// For the rectangle (2,3,10,5), the corners are (2,3), (12,3), (12,8) and (2,8).
                /// </summary>
                public static explicit operator PaintRectangle(Rectangle r) => new PaintRectangle(r.Location, r.Location + r.Size);
            }
            /// <summary>
            /// Rotates `p` about `rotCenter` by `angle` degrees with the standard rotation matrix,
            /// rounding half away from zero. Rotating (10,0) about (0,0) by 90 degrees gives cos =
            /// 0 and sin = 1, so the result is (0,10).
            /// </summary>
            private static VisuPoint VisuRotatePointAt(VisuPoint p, short angle, VisuPoint rotCenter) {
                VisuPoint result;
                float angleInRadian = angle / 180f * (float)Math.PI;
                var sin = (float)Math.Sin(angleInRadian);
                var cos = (float)Math.Cos(angleInRadian);
                // Translating so that the center is the origin lets the plain rotation matrix
                // apply.
                var x = (short)(p.X - rotCenter.X); // convert to rotated CS
                var y = (short)(p.Y - rotCenter.Y); // same
                result.X = (short)(rotCenter.X + (short)Math.Round(
                    cos * x - sin * y, MidpointRounding.AwayFromZero
                ));
                result.Y = (short)(rotCenter.Y + (short)Math.Round(
                    sin * x + cos * y, MidpointRounding.AwayFromZero
                ));
                return result;
            }
            #endregion
            /// <summary>
            /// Shows the rotation cursor over the grip, testing in the unrotated frame. A GroupBox
            /// has no grip here, so it always falls through to the base cursor logic.
            /// </summary>
            public override Cursor GetCursor(int x, int y, ref CursorState csState) {
                if (!_owner._stName.Equals("GroupBox")) {
                    Rectangle rect = GetRect(true, true, true);
                    Point p = new Point(x, y)
                        .RotatedAt(-GetAngle(), _pCenter);
                    if (IsClickedIntoRotationGrip(rect, p)) return RotationCursor;
                }
                return base.GetCursor(x, y, ref csState);
            }
            #region Painting handles
            /// <summary>
            /// Draws one selection handle: an outline with the inverse pen, a second outline one
            /// pixel inside it, and a translucent fill on top. The first selected element uses its
            /// own pens and brush, so it stands out in a multi-selection.
            /// </summary>
            private void PaintSelectionPoint(Graphics g, int iX, int iY, int iWidth, int iHeight) {
                g.DrawRectangle(
                    _bFirstSelected ? _penFirstSelectionInverse : _penSelectionInverse,
                    iX,
                    iY,
                    iWidth,
                    iHeight
                );
                g.DrawRectangle(
                    _bFirstSelected ? _penFirstSelection : _penSelection,
                    iX + 1,
                    iY + 1,
                    iWidth - 2,
                    iHeight - 2
                );
                g.FillRectangle(
                    _bFirstSelected ? _brushFirstSelectionTransparent : _brushSelectionTransparent,
                    iX,
                    iY,
                    iWidth,
                    iHeight
                );
            }
	        /// <summary>
	        /// Draws the GroupBox drag symbol: a dark gray square at fixed offsets from the
	        /// element's top-left corner and the ArrowsOut icon from the resources.
	        /// `IsClickedIntoDragSymbol` tests the same square.
	        /// </summary>
	        private void PaintElementDraggingSymbol(Graphics g,Rectangle elemRect) {
	            Pen pen;
	            pen = Pens.DarkGray;
	            g.DrawRectangle(pen,elemRect.X + DRAGGING_SYMBOL_OFFSET_X,elemRect.Y + DRAGGING_SYMBOL_OFFSET_Y,DRAGGING_SYMBOL_WIDTH_AND_HIGHT,DRAGGING_SYMBOL_WIDTH_AND_HIGHT);
	            // The bitmap made from the icon is disposed by the `using` block once it is drawn.
	            Icon icon  = APEnvironment.Engine.ResourceManager.GetIcon(GetType(),"PELTELOR.ElreVia.VisualElem.Resources.ArrowsOut.ico");
	            using (Bitmap bitmap = icon.ToBitmap())
	            g.DrawImage(
	                bitmap,
	                elemRect.X + DRAGGING_SYMBOL_OFFSET_X + 1 ,
	                elemRect.Y - 8 +1
	            );
	        }
            /// <summary>
            /// Tests whether `p` lies in the drag symbol square. `rect` is passed by value, so
            /// reshaping it here leaves the caller's rectangle unchanged.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int")]
	         private bool IsClickedIntoDragSymbol(Rectangle rect,Point p) {
                // Same size and offsets as the square drawn by `PaintElementDraggingSymbol`.
                rect.Width = DRAGGING_SYMBOL_WIDTH_AND_HIGHT;
                rect.Height = DRAGGING_SYMBOL_WIDTH_AND_HIGHT;
                rect.X +=DRAGGING_SYMBOL_OFFSET_X;
                rect.Y +=DRAGGING_SYMBOL_OFFSET_Y;
                return rect.Contains(p);
            }
            /// <summary>
            /// Finds the selection handle under (x, y) by checking indexes 0 to 8 in order; the
            /// first hit wins. On a hit it returns the handle index and the offset from the mouse
            /// to the handle point. On a miss the index is -1 and the offsets are 0.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int")]
            private bool IsOnRectSelectionHandle(
                int               x,
                int               y,
                out int           nXModify,
                out int           nYModify,
                out int           nModifyPoint) {
                nXModify           = nYModify                   = 0;
                nModifyPoint       = -1;
                // Handles exist only on a selected element.
                if (!_bSelected) return false;
                Point p              = new Point(x, y);
                Point pElemPoint     = Point.Empty;
                Rectangle rect       = GetRect(true,true,true); // includes group borders, if applicable
                // Handle positions from `GetRectModifyPoint` are already rotated into screen
                // space, so the raw mouse point is tested without unrotating it.
                for (int i           = 0; i < 9; i++) {
                    GetRectModifyPoint(
                        rect,
                        ref pElemPoint,
                        i
                    );
                    // Each handle's hit box is a square of `GetSelPos() + GetSelNeg()` pixels that
                    // starts `GetSelNeg()` pixels above and left of the handle point.
                    int iSelectionSize        = GetSelPos() + GetSelNeg();
                    Rectangle r() => new Rectangle(
                        pElemPoint.X - GetSelNeg(),
                        pElemPoint.Y - GetSelNeg(),
                        iSelectionSize,
                        iSelectionSize);
                    if (r().Contains(p)) {
                        // The offset records how far the handle lies from the press point. Adding
                        // it to later mouse positions keeps the handle from jumping to the cursor.
                        nXModify           = pElemPoint.X - x;
                        nYModify           = pElemPoint.Y - y;
                        nModifyPoint       = i;
                        return true;
                    }
                }
                return false;
            }
            /// <summary>
            /// Handle test for callers that need only a yes or no; the index and offsets are
            /// discarded.
            /// </summary>
            private bool IsOnRectSelectionHandle(int x, int y) {
                int nXModify;
                int nYModify;
                int nModifyPoint;
                return IsOnRectSelectionHandle(
                    x,
                    y,
                    out nXModify,
                    out nYModify,
                    out nModifyPoint
                );
            }
            #endregion
            /// <summary>
            /// Paints the selection of a selected element in its rotated frame. The graphics state
            /// is saved and rotated about the center. Then come the rotation grip (not for
            /// GroupBox), the frame and eight handles going clockwise from top-left, the GroupBox
            /// drag symbol, and the base selection. Finally the state is restored.
            /// </summary>
            public override void PaintSelection(Graphics g) {
                if (!_bSelected) return;
                AssureSelectionPensAndBrushesSet();
                // Uses the widened rectangle, so handles sit on the group border when there is
                // one.
                _rRect           = GetRect(true,true,true); // includes group borders, if applicable
                // Middle handles use the integer midpoint. For Top=10 and Bottom=25, the middle is
                // 35/2 = 17.
                int iYMiddle = (_rRect.Bottom + _rRect.Top)/2;
                int iXMiddle = (_rRect.Right + _rRect.Left) /2;
                int iSelNeg      = GetSelNeg();
                int iSelWidth      = GetSelWidth();
                // Right and bottom handles are drawn at `Right - iSelNeg - 1 + lMagicOffset`. With
                // the value 1 they are centered on the `Right`/`Bottom` edge, and when the frame
                // flags member is the string "PS_HOLLOW" the value 0 moves them one pixel inward.
                int lMagicOffset = 1;
                IVisualElemMember pParent        = _owner.GetVisualElemMember(
                    "m_StaticElementLook.dwFrameFlags",
                    false,
                    0
                );
                if (pParent != null) {
                    if ( pParent.Value is string 
                        && (string)pParent.Value == "PS_HOLLOW"
                    ) lMagicOffset = 0;
                }
                // Everything drawn before `Restore` is affected by the rotation, including the
                // base class selection.
                System.Drawing.Drawing2D.GraphicsState state = g.Save();
                g.RotateAtTransform(GetAngle(), _pCenter);
                if (!_owner._stName.Equals("GroupBox")) PaintElementRotationGrip(g, _rRect);
                PaintSelectionRect(g, _rRect);
                // Draw corner handles
                PaintSelectionPoint(g,
                          _rRect.X - iSelNeg,
                          _rRect.Y - iSelNeg,
                          iSelWidth,
                          iSelWidth);
                PaintSelectionPoint(
                    g,
                    iXMiddle - iSelNeg,
                    _rRect.Top - iSelNeg,
                    iSelWidth,
                    iSelWidth
                );
                // Right column handles: top-right, middle-right and bottom-right follow, then the
                // bottom row and the middle-left handle.
                PaintSelectionPoint(
                    g,
                    _rRect.Right - iSelNeg - 1 + lMagicOffset,
                    _rRect.Top - iSelNeg,
                    iSelWidth,
                    iSelWidth
                );
                PaintSelectionPoint(
                    g,
                    _rRect.Right - iSelNeg - 1 + lMagicOffset,
                          iYMiddle - iSelNeg,
                          iSelWidth,
                          iSelWidth
                );
                PaintSelectionPoint(
                    g,
                    _rRect.Right - iSelNeg - 1 + lMagicOffset,
                    _rRect.Bottom - iSelNeg - 1 + lMagicOffset,
                    iSelWidth,
                    iSelWidth
                );
                PaintSelectionPoint(
                    g,
                    iXMiddle - iSelNeg,
                    _rRect.Bottom - iSelNeg - 1 + lMagicOffset,
                          iSelWidth,
                          iSelWidth
                );
                PaintSelectionPoint(g,
                          _rRect.Left - iSelNeg,
                          _rRect.Bottom - iSelNeg - 1 + lMagicOffset,
                          iSelWidth,
                          iSelWidth
                );
                PaintSelectionPoint(g,
                          _rRect.Left - iSelNeg,
                          iYMiddle - iSelNeg,
                          iSelWidth,
                          iSelWidth
                );
            	// The drag symbol is drawn inside the rotated state, at the same place that
            	// `IsClickedIntoDragSymbol` tests after unrotating the click.
            	if(_owner._stName.Equals("GroupBox")) {
            		PaintElementDraggingSymbol( g,  _rRect);
            	}
                // Base selection painting runs before `Restore`, so it draws with the same
                // rotation.
                base.PaintSelection(g);
                g.Restore(state);
            }
            #region Save and restore position info
            /// <summary>
            /// Position snapshot holding the stored rectangle in addition to what the rotatable
            /// base snapshot holds.
            /// </summary>
            private class PositionInfoRect : PositionInfoRotatable {
                internal Rectangle Rectangle { get; set; }
                public PositionInfoRect() {}
            }
            /// <summary>
            /// Creates a snapshot of the current position; `ApplyPositionInfoObject` restores it
            /// later.
            /// </summary>
            protected override object DoCreatePositionInfoObject() {
                PositionInfoRect info = new PositionInfoRect();
                FillPositionInfo(info);
                return info;
            }
            /// <summary>
            /// The base fills its part first. The cast requires a `PositionInfoRect` and throws
            /// `InvalidCastException` for any other object.
            /// </summary>
            protected override void FillPositionInfo(object positionInfo) {
                base.FillPositionInfo(positionInfo);
                PositionInfoRect info = (PositionInfoRect)positionInfo;
                TypeSafeInteger tsiX = new TypeSafeInteger(_vemX);
                TypeSafeInteger tsiY = new TypeSafeInteger(_vemY);
                TypeSafeInteger tsiWidth = new TypeSafeInteger(_vemWidth);
                TypeSafeInteger tsiHeight = new TypeSafeInteger(_vemHeight);
                info.Rectangle = new Rectangle(
                    tsiX.AsInt,
                    tsiY.AsInt,
                    tsiWidth.AsInt,
                    tsiHeight.AsInt
                );
            }
            /// <summary>
            /// Restores the base part first, then the rectangle through `SetRect`, which also
            /// refreshes property view items and raises the description change.
            /// </summary>
            internal override void ApplyPositionInfoObject(object positionInfo) {
                base.ApplyPositionInfoObject(positionInfo);
                PositionInfoRect info = (PositionInfoRect)positionInfo;
                SetRect(
                    info.Rectangle.X,
                    info.Rectangle.Y,
                    info.Rectangle.Width,
                    info.Rectangle.Height
                );
            }
            #endregion
            /// <summary>
            /// Looked up on every access and may be null; callers check for null before writing.
            /// </summary>
            private IPropertyViewItem PiX => GetPropertyViewItem(_vemX);

            private IPropertyViewItem PiY => GetPropertyViewItem(_vemY);

            private IPropertyViewItem PiWidth => GetPropertyViewItem(_vemWidth);

            private IPropertyViewItem PiHeight => GetPropertyViewItem(_vemHeight);

            /// <summary>
            /// Shape kinds numbered from 0: `RECTANGLE` = 0, `ROUNDRECT` = 1, `CIRCLE` = 2, `LINE`
            /// = 3.
            /// </summary>
            public enum VisualRectShape {
                RECTANGLE   = 0,
                ROUNDRECT    ,
                CIRCLE       ,
                LINE         ,
            }
        }
        #endregion
        #region VisualTableElem
        internal sealed partial class VisualTableElem : VisualRectElem, IVisualElemSpecialPainting {
            /// <summary>
            /// Table edit handler dispatcher created for this element in the constructor.
            /// </summary>
            private IVisualElemEditHandler _tableEditHandlerDispatcher;
            private string _stPathRowHeaderWidth;
            private string _stPathShowRowHeader;
            private string _stPathRowHeight;
            /// <summary>
            /// Builds the rectangle part through the base constructor. It then creates the edit
            /// handler dispatcher for the owner and this element, and stores the three member paths
            /// for the row header width, the row header visibility and the row height.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
            public VisualTableElem(
                GenericVisualElem owner,
                IVisualElemMemberList memberList,
                bool bInit,
                string stPathRowHeaderWidth,
                string stPathShowRowHeader,
                string stPathRowHeight
            ) : base(owner, memberList, bInit) {
                _tableEditHandlerDispatcher = new Table.VisualEditActions.TableEditHandlerDispatcher(owner, this);
                _stPathRowHeaderWidth = stPathRowHeaderWidth;
                _stPathShowRowHeader = stPathShowRowHeader;
                _stPathRowHeight = stPathRowHeight;
            }
        }
        #endregion
    }
}
#endregion
