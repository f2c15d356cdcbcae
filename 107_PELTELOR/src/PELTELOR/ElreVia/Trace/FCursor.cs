using System;
using System.Linq;
using System.Drawing;
using System.Diagnostics;

using PELTELOR.ElreVia.FPlot;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Trace
{
    public class FCursor
    {
        internal const int ARROW_SIZE = 8;

        PlotAxis m_aX;
        int m_iXCoordinate;
        Proc0 m_redraw;

        bool m_bInDrag;
        bool m_bSelected;


        #region CTOR
        /// <summary>Initializes a new instance of the <see cref="FCursor"/> class.</summary>
        /// <param name="iXCoordinate">The iXCoordinate.</param>
        /// <param name="aX">The aX.</param>
        /// <param name="redraw">The redraw.</param>
        public FCursor(int iXCoordinate, PlotAxis aX, Proc0 redraw)
        {
            Debug.Assert(aX != null && redraw != null);
            // The axis must be set before SetCursor, because clamping reads its position and
            // length. The redraw delegate is assigned afterwards, so construction never triggers a
            // redraw.
            m_aX = aX;
            SetCursor(iXCoordinate);
            m_redraw = redraw;

            m_bInDrag = false;
            m_bSelected = false;
        }
        #endregion

        #region Methods
        /// <summary>The GetXValue.</summary>
        /// <returns>The <see cref="double"/>.</returns>
        public double GetXValue() {
            return m_aX.GlobalToAxis(new Vector2(m_iXCoordinate, 0));
        }


        /// <summary>The MoveCursor.</summary>
        /// <param name="iXCoordinate">The iXCoordinate.</param>
        public void MoveCursor(int iXCoordinate)
        {
            SetCursor(iXCoordinate);
            m_redraw();
        }


        /// <summary>The Contains.</summary>
        /// <param name="iTopPosition">The iTopPosition.</param>
        /// <param name="iX">The iX.</param>
        /// <param name="iY">The iY.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public bool Contains(int iTopPosition, int iX, int iY)
        {
            // The hit area is only the marker box at the top, ARROW_SIZE pixels high and
            // ARROW_SIZE pixels to each side of the line. Clicks on the line below do not count.
            return iTopPosition <= iY && iY <= (iTopPosition + ARROW_SIZE) && (m_iXCoordinate - ARROW_SIZE) <= iX && iX <= (m_iXCoordinate + ARROW_SIZE);
        }
        #endregion

        #region Private members
        /// <summary>Sets the cursors x position keeping it inside the borders of the x-axis.</summary>
        /// <param name="iXCoordinate">The x coordinate.</param>
        private void SetCursor(int iXCoordinate)
        {
            // Ceiling and floor keep the clamped pixel inside the axis span. When the axis is
            // narrower than one pixel, Min wins and the cursor sits on the right border.
            int iBorderL = (int)Math.Ceiling(m_aX.Pos.x);
            int iBorderR = (int)Math.Floor(m_aX.Pos.x + m_aX.Length);
            m_iXCoordinate = Math.Min(Math.Max(iXCoordinate, iBorderL), iBorderR);
        }
        #endregion

        #region Properties
        /// <summary>Gets the XCoordinate.</summary>
        public int GetXCoord()
        {
            return m_iXCoordinate;
        }



        /// <summary>Gets a value indicating whether the cursor is selected.</summary>
        public bool Selected {
            get {
                return m_bSelected;
            }
        }
        #endregion


        /// <summary>The SetSelected.</summary>
        /// <param name="bSelected">The bSelected.</param>
        public void SetSelected(bool bSelected)
        {
            m_bSelected = bSelected;
        }


        #region Dragging
        /// <summary>Gets a value indicating whether the cursor is being dragged.</summary>
        public bool InDrag
        {
            get
            {
                return m_bInDrag;
            }
        }


        /// <summary>Starts a drag for this cursor.</summary>
        public void StartDrag()
        {
            m_bInDrag = true;
            m_redraw();
        }


        /// <summary>Stops the current drag for this cursor.</summary>
        public void StopDrag()
        {
            m_bInDrag = false;
            m_redraw();
        }
        #endregion



        #region Drawing
        /// <summary>The Draw.</summary>
        /// <param name="g">The g<see cref="Graphics"/>.</param>
        /// <param name="pen">The pen<see cref="Pen"/>.</param>
        /// <param name="iTopPosition">The iTopPosition.</param>
        /// <param name="iHeight">The iHeight.</param>
        public void Draw(Graphics g, Pen pen, int iTopPosition, int iHeight)
        {
            pen.DashStyle = InDrag ? System.Drawing.Drawing2D.DashStyle.Dot : System.Drawing.Drawing2D.DashStyle.Solid;
            // The line is inset by ARROW_SIZE at both ends so that it starts under the marker. The
            // pen's dash style is changed and left changed for later users of the pen.
            g.DrawLine(pen, new Point(GetXCoord(), iTopPosition + ARROW_SIZE), new Point(GetXCoord(), iTopPosition + iHeight - ARROW_SIZE));

            // The pen colour is swapped only while the marker is filled and restored afterwards.
            // pen.Brush is read after the colour change, so the marker takes the selection colour.
            Color origC = pen.Color;
            pen.Color = Selected ? Color.Black : Color.DarkGray;
            DrawTriangle(g, pen.Brush, new Point(GetXCoord() + ARROW_SIZE, iTopPosition), new Point(GetXCoord() - ARROW_SIZE, iTopPosition), new Point(GetXCoord(), iTopPosition + ARROW_SIZE));
            pen.Color = origC;
        }


        /// <summary>The DrawTriangle.</summary>
        /// <param name="g">The g<see cref="Graphics"/>.</param>
        /// <param name="brush">The brush<see cref="Brush"/>.</param>
        /// <param name="v1">The v1<see cref="Point"/>.</param>
        /// <param name="v2">The v2<see cref="Point"/>.</param>
        /// <param name="v3">The v3<see cref="Point"/>.</param>
        private static void DrawTriangle(Graphics g, Brush brush, Point v1, Point v2, Point v3)
        {
            Point[] points = { v1, v2, v3 };
            g.FillPolygon(brush, points);
        }
        #endregion

        #region Cursor movement
        public TraceSignal SelectedSignal { get; set; }

        /// <summary>
        /// This index counts into SelectedSignal's buffer. It starts at 0 and changes only through
        /// stepping or snapping, so it is not reset when SelectedSignal changes. This is why the
        /// callers check its range.
        /// </summary>
        private int SelectedSampleIndex { get; set; }

        /// <summary>
        /// Move the Cursor to the next sample to the right. If the cursor is at the wrong position a move is invalid
        /// </summary>
        public bool MoveToNextSample()
        {
            // Stepping stops at the last sample and returns false instead of moving.
            if (SelectedSignal?.Buffer != null && SelectedSampleIndex < (SelectedSignal.Buffer.SampleCount - 1))
            {
                SelectedSampleIndex++;
                Snap();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Move the Cursor to the prev sample to the left. If the cursor is at the wrong position (before first sample) a move is invalid
        /// </summary>
        public bool MoveToPrevSample()
        {
            // Stepping stops at index 0.
            if (SelectedSignal?.Buffer != null && SelectedSampleIndex >= 1)
            {
                SelectedSampleIndex--;
                Snap();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Calculates the sample that could be jumped to with a move to prev sample
        /// </summary>
        public TraceSample? CalculatePrevSample(TraceSignal signal)
        {
            if (SelectedSignal?.Buffer != null && SelectedSampleIndex >= 0 && SelectedSampleIndex < SelectedSignal.Buffer.SampleCount)
            {
                ulong time;
                if (InDrag)
                {
                    // Axis values are microseconds. Millisecond buffers divide by 1000 and
                    // truncate toward zero, so 2999.7 becomes 2, which leans toward the earlier
                    // sample.
                    time = (ulong)(GetXValue() / (SelectedSignal.Buffer.MicroSeconds ? 1 : 1000));
                }
                else
                {
                    time = SelectedSignal.Buffer.Samples[SelectedSampleIndex].TimeStamp;
                }

                // The time comes from SelectedSignal, but the lookup runs in the given signal's
                // buffer. A null signal gives a null buffer and therefore -1.
                int prevSampleIndex = GetPrevSampleIndex(time, signal?.Buffer);
                if (prevSampleIndex != -1)
                    return signal.Buffer.Samples[prevSampleIndex];
            }
            return null;
        }

        /// <summary>
        /// Calculates the sample that is the closest to the cursor time. If both samples have the same distance (50/50) the later one is always taken
        /// </summary>
        public TraceSample? CalculateNearestSample()
        {
            if (SelectedSignal?.Buffer != null && SelectedSampleIndex >= 0 && SelectedSampleIndex < SelectedSignal.Buffer.SampleCount)
            {
                ulong time;
                if (InDrag)
                {
                    // Unlike the previous-sample search, the time is rounded here, so 2500 becomes
                    // 2 or 3 depending on rounding.
                    time = (ulong)Math.Round(GetXValue() / (SelectedSignal.Buffer.MicroSeconds ? 1 : 1000));
                }
                else
                {
                    time = SelectedSignal.Buffer.Samples[SelectedSampleIndex].TimeStamp;
                }

                int sampleIndex = GetNearestSampleIndex(time, SelectedSignal?.Buffer);
                if (sampleIndex != -1)
                    return SelectedSignal.Buffer.Samples[sampleIndex];
            }
            return null;
        }

        /// <summary>
        /// Perform a snap at the cursor
        /// </summary>
        public bool SnapToNearestSample()
        {
            if (SelectedSignal?.Buffer != null)
            {
                ulong time = (ulong)Math.Round(GetXValue() / (SelectedSignal.Buffer.MicroSeconds ? 1 : 1000));

                var closestSampleIndex = GetNearestSampleIndex(time, SelectedSignal?.Buffer);
                // The index is checked again, because -1 means the buffer has no sample on either
                // side of the time.
                if (SelectedSignal?.Buffer != null && closestSampleIndex >= 0 && closestSampleIndex < SelectedSignal.Buffer.SampleCount)
                {
                    SelectedSampleIndex = closestSampleIndex;
                    Snap();
                    return true;
                }
            }
            return false;
        }

        public void Snap()
        {
            if (SelectedSignal?.Buffer != null && SelectedSampleIndex >= 0 && SelectedSampleIndex < SelectedSignal.Buffer.SampleCount)
            {
                TraceSample aktSample = SelectedSignal.Buffer.Samples[SelectedSampleIndex];
                // Samples store whole microseconds, or milliseconds when MicroSeconds is false,
                // while the axis counts microseconds. The factor scales back up, so timestamp 5 in
                // milliseconds is drawn at axis value 5000. MoveCursor then clamps the pixel and
                // redraws.
                MoveCursor((int)m_aX.AxisToGlobal((ulong)((SelectedSignal.Buffer.MicroSeconds ? 1L : 1000L) * (long)aktSample.TimeStamp)).x);
            }
        }

        /// <summary>
        /// The get nearest sample index.
        /// </summary>
        /// <param name="time">
        /// The time.
        /// </param>
        /// <param name="buffer">
        /// The buffer.
        /// </param>
        /// <returns>
        /// the index of the nearest sample
        /// </returns>
        private int GetNearestSampleIndex(ulong time, TraceBuffer buffer)
        {
            if (buffer != null)
            {
                int glb = buffer.GLB(time);
                int lub = buffer.LUB(time);
                // Both neighbours exist only when glb is not negative and lub is inside the
                // buffer. Otherwise the time lies outside the samples, and the one valid side is
                // used.
                if (0 <= glb && lub < buffer.SampleCount)
                {
                    double diffGlb = Math.Abs((double)buffer.Samples[glb].TimeStamp - (double)time);
                    double diffLub = Math.Abs((double)buffer.Samples[lub].TimeStamp - (double)time);
                    // Equal distances pick lub, so a tie goes to the later sample. When the time
                    // hits a sample exactly, glb and lub may share an index.
                    return diffGlb < diffLub ? glb : lub;
                }
                if (glb >= 0)
                    return glb;
                if (lub < buffer.SampleCount)
                    return lub;
            }
            return -1;
        }

        /// <summary>
        /// The get prev sample index.
        /// </summary>
        /// <param name="time">
        /// The time.
        /// </param>
        /// <param name="buffer">
        /// The buffer.
        /// </param>
        /// <returns>
        /// the index of the prev sample
        /// </returns>
        private int GetPrevSampleIndex(ulong time, TraceBuffer buffer)
        {
            if (buffer != null)
            {
                int glb = buffer.GLB(time);
                int lub = buffer.LUB(time);
                // The sample at or before the time is preferred. A time before the first sample
                // falls back to the sample after it, so this returns -1 only when neither exists.
                if (glb >= 0)
                    return glb;
                if (lub < buffer.SampleCount)
                    return lub;
            }
            return -1;
        }

        /// <summary>
        /// If the selected signal has a buffer it returns the value of micro seconds else false
        /// </summary>
        public bool SampleTimeInMicroseconds
        {
            // With no buffer this reports milliseconds.
            get { return SelectedSignal?.Buffer?.MicroSeconds ?? false; }
        }
        #endregion
    }
}
