/*
 * Tracks two kinds of mouse drag in the editor: an object drag, whose current point moves by
 * relative offsets, and an area drag, which builds a selection rectangle between a start point and
 * the current point. Both kinds share the start coordinates, so starting one overwrites the start
 * point of the other. An area selection runs StartAreaDrag, StartMoveAreaDrag, any number of
 * MoveAreaDrag calls and FinishAreaDrag. ResetDrag then sets both kinds back to IDLE and empties
 * the rectangle. DuringDragOperation reports true while either kind is not IDLE, and the selection
 * rectangle is painted only while an area drag is active.
 */
using System.Drawing;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// All informations needed for the correct paint handling of the visualization editor.
    /// </summary>
    internal class DragInformation
    {
        DragType _dtDrag;
        DragType _dtArea;
        int _nXDrag;
        int _nYDrag;
        int _nXStart;
        int _nYStart;
        Rectangle _rSelect = Rectangle.Empty;

        /// <summary>
        /// Start "object" dragging.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void StartDrag(int x, int y)
        {
            _dtDrag = DragType.START;
            // The current drag point and the start point both begin at the press position;
            // afterwards only the current point moves.
            _nXDrag = _nXStart = x;
            _nYDrag = _nYStart = y;
        }

        /// <summary>
        /// Start "area" dragging.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void StartAreaDrag(int x, int y)
        {
            _dtArea = DragType.START;
            // Only the start point is recorded here; the rectangle is first built when
            // StartMoveAreaDrag is called.
            _nXStart = x;
            _nYStart = y;
        }

        public DragType ObjectDrag
        {
            get { return _dtDrag; }
            set { _dtDrag = value; }
        }

        public DragType AreaDrag
        {
            get { return _dtArea; }
        }

        public Rectangle SelectionRect
        {
            get { return _rSelect; }
        }

        public int XStart
        {
            get { return _nXStart; }
        }

        public int YStart
        {
            get { return _nYStart; }
        }

        public int XDrag
        {
            get { return _nXDrag; }
        }

        public int YDrag
        {
            get { return _nYDrag; }
        }

        /// <summary>
        /// Offsets add up over calls. For example, StartDrag(10, 20) followed by
        /// IncrementObjectDrag(5, -3) gives XDrag 15 and YDrag 17, while XStart and YStart stay at
        /// 10 and 20.
        /// </summary>
        public void IncrementObjectDrag(int xOffset, int yOffset)
        {
            _nXDrag += xOffset;
            _nYDrag += yOffset;
        }

        public bool DuringDragOperation
        {
            get
            {
                return (_dtDrag != DragType.IDLE) || (_dtArea != DragType.IDLE);
            }
        }
       
        public void DrawSelectionRectangleIfNecessary(Graphics grfx, Pen penSelectionBlack, Pen penSelectionWhite)
        {
            if (_dtArea != DragType.IDLE)
            {
                // An area drag that has only started leaves the rectangle empty, so nothing is
                // drawn until the mouse has moved.
                if (!_rSelect.Size.IsEmpty)
                {
                    // The same outline is drawn with both pens, black first, so the white pen
                    // paints over the black one.
                    grfx.DrawRectangle(penSelectionBlack, _rSelect.X, _rSelect.Y, _rSelect.Width, _rSelect.Height);
                    grfx.DrawRectangle(penSelectionWhite, _rSelect.X, _rSelect.Y, _rSelect.Width, _rSelect.Height);
                }
            }
        }

        public void StartMoveAreaDrag(int x, int y)
        {
            _dtArea = DragType.MOVE;
            // Example: with start (50, 40) and current point (30, 60), the raw rectangle is (50,
            // 40, -20, 20). Normalizing turns it into (30, 40, 20, 20), and adding 1 gives 21 x
            // 21, so the start and current pixel rows and columns are both covered.
            _rSelect = new Rectangle(_nXStart, _nYStart, x - _nXStart, y - _nYStart);
            NormalizeRect(ref _rSelect);
            _rSelect.Width += 1;
            _rSelect.Height += 1;
        }

        public void MoveAreaDrag(int x, int y)
        {
            // Unlike StartMoveAreaDrag and FinishAreaDrag, this step does not add 1 to the width
            // and height.
            _rSelect = new Rectangle(_nXStart, _nYStart, x - _nXStart, y - _nYStart);
            NormalizeRect(ref _rSelect);
        }

        public void FinishAreaDrag(int x, int y)
        {
            _rSelect = new Rectangle(_nXStart, _nYStart, x - _nXStart, y - _nYStart);
            NormalizeRect(ref _rSelect);
            _rSelect.Width += 1;
            _rSelect.Height += 1;
        }

        public void ResetDrag()
        {
            _dtArea = DragType.IDLE;
            _dtDrag = DragType.IDLE;
            _rSelect = Rectangle.Empty;
        }

        /// <summary>
        /// A negative width or height is made positive by moving the origin left or up by the same
        /// amount, so the covered area stays the same. Zero and positive sizes are left unchanged.
        /// </summary>
        static void NormalizeRect(ref Rectangle rect)
        {
            int tmp;
            if (rect.Width < 0)
            {
                tmp = -rect.Width;
                rect.X = rect.X - tmp;
                rect.Width = tmp;
            }
            if (rect.Height < 0)
            {
                tmp = -rect.Height;
                rect.Y = rect.Y - tmp;
                rect.Height = tmp;
            }
        }
    }
}
