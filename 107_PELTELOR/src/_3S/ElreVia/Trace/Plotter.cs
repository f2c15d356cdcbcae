/*
 * A WinForms user control that wraps an FPlotControl to show a trace record's signals and lets the
 * user pan, zoom and place measurement cursors. The record is never cached: it comes from the
 * delegate passed to Init each time it is read. RefillFPlot rebuilds diagrams and plots from that
 * record, and UpdatePlotScales works out the visible time window from the record's view settings
 * before calling ScaleAxes. Mouse, wheel and key handlers attached to the inner plot control
 * change AxisViewSettings objects, either the record's time settings or the one stored in a Y axis
 * config's tag, and then rescale. A drag state is chosen on left mouse down, advanced on each move
 * and reset on left mouse up, and OnPaint draws the zoom rectangle, trigger lines and cursors over
 * the plot.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.FPlot;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.Trace.Configuration.Appearance;

namespace PELTELOR.ElreVia.Trace
{
  public class Plotter : UserControl
  {
    /// <summary>
    /// Which left-button drag is in progress. Trace_MouseDown sets it, and every left mouse up
    /// resets it to None.
    /// </summary>
    public enum EDragState
    {
      None,
      Cursor,
      ZoomRect,
      Scroll
    }

    /// <summary>
    /// What a plain left drag does when the pointer is not over a cursor. The constructor starts in
    /// Scroll.
    /// </summary>
    public enum EMode
    {
      Zoom,
      Scroll
    }

    public event EventHandlerFCursor FCursorsChanged;

    private void RaiseFCursorsChanged(int iNumBefore, int iNumNow)
    {
      if (FCursorsChanged != null)
      {
        FCursorsChanged(this, new EventArgsFCursor(iNumBefore, iNumNow));
      }
    }


    /// <summary>
    /// The wheel handler is attached to the inner plot control, because this control's own
    /// OnMouseWheel override is empty.
    /// </summary>
    public Plotter()
    {
      InitializeComponent();
      m_getRec = null;
      m_scaler = new FPlotScaler();
      m_mode = EMode.Scroll;
      m_fcCursorCaptured = null;
      m_bOverCursor = false;
      m_dragState = EDragState.None;
      m_bVScroll = false;
      m_pLastMousePos = new System.Drawing.Point(0, 0);
      m_pCurMousePos = new System.Drawing.Point(0, 0);
      m_pLastMouseMove = new System.Drawing.Point(0, 0);
      m_penTriggerLine = new Pen(Color.Black, 2.0f);
      m_stMousePosition = "";
      m_fplot.MouseWheel += new MouseEventHandler(this.Trace_MouseWheel);
      m_fplot.SetLeftBorder(105);
      m_penCursor = new System.Drawing.Pen(System.Drawing.Color.Black);
      m_cursors = new List<FCursor>();
    }

    /// <summary>
    /// Zoom ratio per step. One wheel notch or one +/- key press multiplies the visible range by
    /// 1.2 or by 1/1.2.
    /// </summary>
    private const double STRETCH_FACTOR = 1.2;
    /// <summary>
    /// Pixels panned per arrow key press without Control. With Control held, 20 pixels are used
    /// instead.
    /// </summary>
    private const int SCROLL_OFFSET = 10;
    private Guid m_gdObj;
    /// <summary>
    /// Returns the current record. It stays null until Init is called, so reading Record before
    /// then fails.
    /// </summary>
    private Fun0<TraceRec> m_getRec;
    private FPlotScaler m_scaler;
    private EMode m_mode;
    /// <summary>
    /// The cursor being dragged. It is non-null only while m_dragState is Cursor.
    /// </summary>
    private FCursor m_fcCursorCaptured;
    /// <summary>
    /// Recomputed on every mouse move. When true, a press grabs the cursor under the pointer
    /// instead of scrolling or zooming, and the pointer shape stays the default arrow.
    /// </summary>
    private bool m_bOverCursor;
    private EDragState m_dragState;
    /// <summary>
    /// During a scroll drag, true pans the selected diagram's Y axis instead of the time axis. It
    /// follows the Control key.
    /// </summary>
    private bool m_bVScroll;
    /// <summary>
    /// Drag anchor set on mouse down. For a zoom rectangle it stays fixed as one corner. For a
    /// scroll drag it moves forward on each mouse move, so each step pans only by the distance
    /// since the previous move.
    /// </summary>
    private Point m_pLastMousePos;
    /// <summary>
    /// The opposite corner of the zoom rectangle, held within the vertical extent of the diagram's
    /// Y axis.
    /// </summary>
    private Point m_pCurMousePos;
    /// <summary>
    /// The latest pointer position, kept so the position text can be rebuilt without a mouse event.
    /// </summary>
    private Point m_pLastMouseMove;
    private Pen m_penTriggerLine;
    private String m_stMousePosition;
    private List<FCursor> m_cursors;
    private Pen m_penCursor;
    private TraceSignal m_selectedSignal = null;

    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private FPlotControl m_fplot;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing ) 
      {
        // Both pens are released under the trigger pen's null check. Setting the fields to null
        // makes a second Dispose call skip this block.
        if (m_penTriggerLine != null)
        {
          m_penTriggerLine.Dispose();
          m_penTriggerLine = null;
          m_penCursor.Dispose();
          m_penCursor = null;
        }
        if( components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    /// <summary>
    /// Must be called before any member that reads Record. A null delegate is rejected.
    /// </summary>
    public void Init(Fun0<TraceRec> getRec)
    {
      if (getRec == null)
        throw new ArgumentNullException("getRec");
      m_getRec = getRec;
    }

    public void SetObjectGuid(Guid gdObj)
    {
      m_gdObj = gdObj;
    }

    public void HeightChanged()
    {
      // The inner plot never gets shorter than its MinimumHeight. When the client area is smaller,
      // the plot is taller than the visible area and this control scrolls, which is why cursor
      // code passes the AutoScrollPosition offset.
      m_fplot.Height = Math.Max(ClientSize.Height, m_fplot.MinimumHeight);
    }
    
    /// <summary>
    /// Calls the delegate on every access, so each use sees whatever record the delegate returns at
    /// that moment.
    /// </summary>
    TraceRec Record
    {
      get { return m_getRec(); }
    }

    public Plotter.EMode InteractionMode
    {
      get
      {
        return m_mode;
      }
      set
      {
        m_mode = value;
        UpdateMouseCursor();
      }
    }
    
    public void SetVScroll(bool bVScroll)
    {
      m_bVScroll = bVScroll;
      UpdateMouseCursor();
    }

    private void UpdateMouseCursor()
    {
      m_fplot.Cursor = DetermineMouseCursor();
    }

    /// <summary>
    /// Order of precedence: hovering over a cursor comes first, then an active drag, then the
    /// interaction mode.
    /// </summary>
    private Cursor DetermineMouseCursor()
    {
      if (m_bOverCursor)
        return Cursors.Default;
      if (m_dragState != EDragState.None)
      {
        switch (m_dragState)
        {
          case EDragState.Cursor: return Cursors.Default;
          case EDragState.Scroll: 
              if (m_bVScroll)
                return Cursors.NoMoveVert;        
              return Cursors.NoMoveHoriz;
          case EDragState.ZoomRect: 
              return APEnvironment.Engine.ResourceManager.GetCursor(this.GetType(), "_3S.ElreVia.Trace.Resources.TraceZoomCursor.cur");
          default:
            Debug.Assert(false, "Internal error");
            return Cursors.Default;
        }
      }
      switch (InteractionMode)
      {
        case EMode.Zoom: return APEnvironment.Engine.ResourceManager.GetCursor(GetType(), "_3S.ElreVia.Trace.Resources.TraceZoomCursor.cur");
        case EMode.Scroll: return Cursors.Hand;
      }
      Debug.Assert(false, "Internal error");
      return Cursors.Default;
    }

    /// <summary>
    /// True when at least one signal buffer holds a sample. Scroll drags do nothing while this is
    /// false.
    /// </summary>
    public bool HasData()
    {
      return Record.Signals.Any((i) => i.Buffer.SampleCount > 0);
    }

    public void ResetViewSettings()
    {
      Record.ResetViewSettings();
      UpdatePlotScales();
    }

    /// <summary>
    /// Rebuilds every diagram and plot from scratch between BeginUpdate and EndUpdate. The selected
    /// diagram index is saved first and restored afterwards, clamped to the new diagram count.
    /// </summary>
    public void RefillFPlot()
    {
      try
      {
        SuspendLayout();

        int iSelDiagOld = m_fplot.GetSelectedDiagram();
        m_fplot.BeginUpdate();
        m_fplot.RemoveAllPlots();
        TraceRec tr = Record;
        m_fplot.ChangeScaler(m_scaler);
        m_fplot.SetCommonXAxisConfig(tr.TAxisConfig);
        m_fplot.MixedChannel = true;

        // A diagram is added only when its first displayable signal is found. A diagram whose
        // signals are all hidden or disabled gets no plot area, so later diagram indices shift
        // down.
        foreach (TraceDiag td in tr.Diagrams)
        {
          int iDiag = -1;
          foreach (TraceSignal ts in td.Signals)
          {
            if (IsToDisplay(ts))
            {
              if (iDiag == -1)
                iDiag = m_fplot.AddDiagram(td.YAxisConfig, td.PlotDiagramConfig);
              m_fplot.AddPlot(ts.PlotConfig, iDiag);
            }
          }
        }
        // The plot is never left without a diagram, even when no signal is displayable.
        if (0 == m_fplot.NumDiagrams)
        {
          AddFallbackDiagram(tr);
          Debug.Assert(1 == m_fplot.NumDiagrams, "m_fplot.NumDiagrams == 1");
        }

        //If a diagram with that index does'nt exist anymore anymore, then the last diagram has to be selected
        m_fplot.SelectDiagram(Math.Max(0, Math.Min(m_fplot.NumDiagrams-1, iSelDiagOld)));
        
        // Runs inside the try block, so EndUpdate and ResumeLayout in the finally block still run
        // if rescaling throws.
        UpdatePlotScales();
      }
      finally
      {
        m_fplot.EndUpdate();
        ResumeLayout(true);
      }

    }

    /// <summary>
    /// A signal is shown only when it is Visible and, if its variable implements ITraceVariable4,
    /// when that variable is Enabled. Other variable types count as enabled.
    /// </summary>
    private bool IsToDisplay(TraceSignal signal)
    {
      Debug.Assert(null != signal, "signal != null");
      if (!signal.Visible)
        return false;
      var tv = signal.Variable as ITraceVariable4;
      if (null != tv && !tv.Enabled)
        return false;
      return true;
    }

    private void AddFallbackDiagram(TraceRec tr)
    {
      Debug.Assert(null != tr, "tr != null");
      // Reuses the first configured diagram's axis and diagram settings even though none of its
      // signals are shown.
      if (tr.Diagrams.Any())
        m_fplot.AddDiagram(tr.Diagrams.First().YAxisConfig, tr.Diagrams.First().PlotDiagramConfig);
      else
      {
        var chartConfig = APEnvironment.CreateTraceDefaultConfiguration();
        var app = chartConfig.GetDefaultAppearance();
        // make this diag valid for -12V .. 12V range
        app.YAxisCommon.MinVal = -12;
        app.YAxisCommon.MaxVal = 12;
        AxisViewSettings viewYaxis = CnfH.CreateViewSettings(app.YAxisCommon, false);
        m_fplot.AddDiagram(CnfH.CnvtAxisSettings(app.YAxisCommon, PlotAxisConfig.EType.LeftLinear, viewYaxis, false),
                           CnfH.CnvtDiagSettings(app.Diagram));
      }
    }

    /// <summary>
    /// In All mode the window covers the buffered time range. In AutoFit mode it ends at the latest
    /// time and keeps the width dTRange. Any other mode, such as ZoomRect, leaves dTMin and dTMax
    /// as they are. In every case dTRange is recomputed from the window and the axes are rescaled.
    /// </summary>
    public void UpdatePlotScales()
    {
      AxisViewSettings vs = Record.ViewSettingsTime;
      switch (vs.mode)
      {
        case EAxisScaleMode.All:
          Interval timeSpan = Record.GetTimeRange((int)Record.BufferEntries);
          // With no data, the configured time axis MinVal and MaxVal are scaled by 1000 and the
          // maximum is raised to at least the minimum. For example, MinVal 0 and MaxVal 5 give
          // 0..5000.
          if (timeSpan.Length == 0)
          {
            IAxisSettings axis = Record.TimeAxis;
            timeSpan = new Interval(axis.MinVal*1000, Math.Max(axis.MinVal, axis.MaxVal)*1000);
            vs.dTMin = timeSpan.Min;
            vs.dTMax = timeSpan.Max;
          }
          else
          {
            vs.dTMin = timeSpan.Min;
            vs.dTMax = timeSpan.Max;
          }
          break;

        case EAxisScaleMode.AutoFit:
          Interval timeSpanAutoFit = Record.GetTimeRange();
          // With no data the window is 0..dTRange, and a negative range is clamped to 0.
          // Otherwise, latest data at 8000 with dTRange 3000 gives 5000..8000.
          if (timeSpanAutoFit.Length == 0)
            timeSpanAutoFit = new Interval(0, Math.Max(0, vs.dTRange));
          else
          {
            double dNewMin = timeSpanAutoFit.Max - vs.dTRange;
            // Math.Max keeps the maximum at or above the minimum when dTRange is negative.
            timeSpanAutoFit = new Interval(dNewMin, Math.Max(dNewMin, timeSpanAutoFit.Max));
          }
          vs.dTMin = timeSpanAutoFit.Min;
          vs.dTMax = timeSpanAutoFit.Max;
          break;
      }
      vs.dTRange = vs.dTMax - vs.dTMin;
      m_fplot.ScaleAxes();
    }

    /// <summary>
    /// Creates a cursor at pixel X, bound to the X axis and to the plot's Invalidate, then snaps it
    /// to a sample. It raises no FCursorsChanged event; DoAddCursor does that.
    /// </summary>
    public FCursor AddCursor(int iX)
    {
      var result = new FCursor(iX, m_fplot.XAxis, m_fplot.Invalidate);
      result.SelectedSignal = this.SelectedSignal;
      result.SnapToNearestSample();
      m_cursors.Add(result);
      // Only a cursor added to an empty list becomes selected here. Otherwise the caller decides
      // the selection.
      result.SetSelected(m_cursors.Count == 1);
      m_fplot.Invalidate();
      return result;
    }

    public void RemoveCursor(FCursor fc)
    {
      m_cursors.Remove(fc);
      m_fplot.Invalidate();
    }
    
    /// <summary>
    /// Selects fc and deselects all others. If fc is not in the list, every cursor ends up
    /// deselected.
    /// </summary>
    public void SelectCursor(FCursor fc)
    {
      foreach(FCursor c in m_cursors)
        c.SetSelected(c==fc);
    }

    /// <summary>
    /// A read-only wrapper over the live list, so it reflects later additions and removals.
    /// </summary>
    public IList<FCursor> FCursors
    {
      get
      {
        return m_cursors.AsReadOnly();
      }
    }
    
    FCursor DoAddCursor(int iX)
    {
      FCursor result = AddCursor(iX);
      // The count before is taken as the current count minus one. For example, adding a second
      // cursor reports 1 then 2.
      RaiseFCursorsChanged(FCursors.Count - 1, FCursors.Count);
      return result;
    }

    void DoRemoveCursor(FCursor fc)
    {
      RemoveCursor(fc);
      // The count before is taken as the current count plus one.
      RaiseFCursorsChanged(FCursors.Count + 1, FCursors.Count);
    }
    
    /// <summary>
    /// Places the new cursor 20 pixels right of the first cursor's nearest sample, then steps it to
    /// the next sample. It falls back to the middle of the client width when there are no cursors,
    /// no nearest sample, or the position lies outside the client rectangle.
    /// </summary>
    public void AddFCursor()
    {
      if (FCursors.Count != 0)
      {
        TraceSample? ps = FCursors[0].CalculateNearestSample();
        if (ps.HasValue)
        {
          // When the first cursor does not work in microseconds, the timestamp is multiplied by
          // 1000 before mapping to a pixel. For example, timestamp 5 becomes axis value 5000.
          int iX = (int)m_fplot.XAxis.AxisToGlobal((double)(FCursors[0].SampleTimeInMicroseconds ? ps.Value.TimeStamp : ps.Value.TimeStamp * 1000ul)).x + 20;
          if ((ClientRectangle.Left<iX) && (iX<ClientRectangle.Right))
          {
            FCursor fc = DoAddCursor(iX);
            fc.MoveToNextSample();
            SelectCursor(fc);
          }
          else
            AddFCursor(ClientSize.Width / 2);
        }
        else
          AddFCursor(ClientSize.Width / 2);
      }
      else
        AddFCursor(ClientSize.Width / 2);
    }

    public void AddFCursor(int iX)
    {
      FCursor fc = DoAddCursor(iX);
      fc.SnapToNearestSample();
      SelectCursor(fc);
    }
    
    /// <summary>
    /// After the removal, the first remaining cursor becomes the selected one.
    /// </summary>
    public void RemoveFCursor(FCursor fc)
    {
      DoRemoveCursor(fc);
      IList<FCursor> cl = FCursors;
      if (cl.Count!=0)
        SelectCursor(cl[0]);
    }

    public String MousePositionString
    {
      get { return m_stMousePosition; }
    }

    public void UpdateMousePositionString()
    {
      UpdateMousePositionString(m_pLastMouseMove);
    }

    /// <summary>
    /// Maps the pixel to the X axis and to the Y axis of the diagram under it. Outside any diagram
    /// the text is empty.
    /// </summary>
    private void UpdateMousePositionString(Point pos)
    {
      int iDiag = m_fplot.GetDiagramAt(pos.X, pos.Y);
      if (iDiag != -1)
      {
        PlotAxis xAxis   = m_fplot.XAxis;
        PlotAxis yAxis   = m_fplot.GetYAxis(iDiag);
        Vector2  vGlobal = new Vector2(pos.X, pos.Y);
        Vector2  vAxis   = new Vector2(xAxis.GlobalToAxis(vGlobal), yAxis.GlobalToAxis(vGlobal));
        m_stMousePosition =
            (Strings.Time
            + xAxis.Config.tValueToStr(vAxis.x,1)
            + Strings.Value
            + yAxis.Config.tValueToStr(vAxis.y,1));
      }
      else
        m_stMousePosition = "";
    }

    public bool CanAutoFit
    {
      // False when the selected diagram's Y axis is already in All mode.
      get { return EAxisScaleMode.All != GetSelectedYAxisSettings().mode; }
    }

    /// <summary>
    /// Switches the selected diagram's Y axis to All, then rescales through UpdatePlotScales.
    /// </summary>
    public void AutoFit()
    {
      GetSelectedYAxisSettings().mode = EAxisScaleMode.All;
      UpdatePlotScales();
    }

    private AxisViewSettings GetSelectedYAxisSettings()
    {
      int iYIdx = m_fplot.GetSelectedDiagram();
      // Y axis view settings are kept in the axis config's tag. The cast assumes the tag holds an
      // AxisViewSettings.
      return (AxisViewSettings)m_fplot.GetYAxis(iYIdx).Config.tag;
    }

    /// <summary>
    /// The plot under the pointer is selected for any button. Only the left button starts a drag: a
    /// cursor hit comes first, then the interaction mode. A zoom rectangle starts only inside a
    /// diagram. The event is then passed on through this control's OnMouseDown.
    /// </summary>
    private void Trace_MouseDown(object sender, MouseEventArgs e)
    {
      int iPlot = m_fplot.GetPlotAt(e.X, e.Y);      
      if (iPlot != -1 && iPlot != m_fplot.GetSelectedPlot())
        m_fplot.SelectPlot(iPlot);

      if (e.Button == MouseButtons.Left)
      {
        m_pLastMousePos = e.Location;
        if (m_bOverCursor)
        {
          foreach (FCursor fc in FCursors)
          {
            // AutoScrollPosition is negative when scrolled, so the negation gives the vertical
            // scroll offset used in the hit test.
            if (fc.Contains(-AutoScrollPosition.Y, e.X, e.Y))
            {
              fc.StartDrag();
              SelectCursor(fc);
              m_fcCursorCaptured = fc;
              m_dragState = EDragState.Cursor;
              break;
            }
          }
        }
        else if (InteractionMode == EMode.Scroll)
        {
          m_dragState = EDragState.Scroll;
          // Control held at press time selects vertical panning. Trace_KeyDown and Trace_KeyUp can
          // switch it during the drag.
          SetVScroll(Control.ModifierKeys == Keys.Control);
        }
        else if (InteractionMode == EMode.Zoom &&
                 m_fplot.GetDiagramAt(e.X, e.Y) >= 0)
        {
          m_dragState = EDragState.ZoomRect;
          m_pCurMousePos = m_pLastMousePos;
        }
      }
      OnMouseDown(e);
    }

    private void Trace_MouseMove(object sender, MouseEventArgs e)
    {
      m_pLastMouseMove = e.Location;
      m_bOverCursor = false;
      // Any cursor under the pointer sets the flag, whatever the drag state.
      foreach (FCursor fc in FCursors)
      {
        if (fc.Contains(-AutoScrollPosition.Y, e.X, e.Y))
        {
          m_bOverCursor = true;
          break;
        }
      }
      UpdateMouseCursor();

      if (m_dragState != EDragState.None)
      {
        if (m_dragState == EDragState.Cursor)
        {
          m_fcCursorCaptured.MoveCursor(e.X);
        }
        else if (m_dragState == EDragState.Scroll && HasData())
        {
          if (m_bVScroll)
            ScrollVertical(e.Location, m_pLastMousePos);
          else
          {
            ScrollHorizontal(e.Location, m_pLastMousePos);
            // Horizontal panning moves the time mapping, so cursors are snapped again to samples.
            SnapCursors();
          }
          // Moves the anchor forward so the next move pans only by the new increment.
          m_pLastMousePos = e.Location;
        }
        else if (m_dragState == EDragState.ZoomRect)
        {
          // The diagram is looked up from the anchor, so the rectangle stays in the diagram where
          // the drag began.
          int diagIndex = m_fplot.GetDiagramAt(m_pLastMousePos.X, m_pLastMousePos.Y);
          Debug.Assert(diagIndex >= 0, "diagIndex >= 0");
          PlotDiagram di = m_fplot.GetDiagram(diagIndex);
          Debug.Assert(null!=di && null!=di.AxisY, "pd != null && pd.AxisY != null");
          m_pCurMousePos = LimitPointVertically(e.Location, di.AxisY);
          m_fplot.Invalidate();
        }
      }
      UpdateMousePositionString(e.Location);
      OnMouseMove(e);
    }

    /// <summary>
    /// The axis starts at Pos.y and extends upward by Length, and Y is clamped to that span while X
    /// is unchanged. For example, Pos.y 300 and Length 200 clamp Y to 100..300.
    /// </summary>
    private Point LimitPointVertically(Point pt, PlotAxis axis)
    {
      Debug.Assert(null!=axis, "axis != null");

      double dMinY = axis.Pos.y - axis.Length;
      double dMaxY = axis.Pos.y;

      int y;
      if (pt.Y < dMinY)
        y = (int)(dMinY);
      else if (pt.Y > dMaxY)
        y = (int)(dMaxY);
      else
        y = pt.Y;

      return new Point(pt.X, y);
    }

    /// <summary>
    /// Turns two corners into top-left plus size. For example, (10,50) and (4,20) give x 4, y 20, w
    /// 6, h 30.
    /// </summary>
    private void GetNormalizedCoords(Point pt1, Point pt2, out int x, out int y, out int w, out int h)
    {
      x = Math.Min(pt1.X,pt2.X);
      y = Math.Min(pt1.Y,pt2.Y);
      w = Math.Abs(pt1.X-pt2.X);
      h = Math.Abs(pt1.Y-pt2.Y);
    }

    private void Trace_MouseUp(object sender, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Left)
      {
        if (m_dragState == EDragState.Cursor)
        {
          m_fcCursorCaptured.StopDrag();
          m_fcCursorCaptured.SnapToNearestSample();
          m_fcCursorCaptured = null;
        }
        else if (m_dragState == EDragState.ZoomRect)
        {
          int x, y, w, h;
          GetNormalizedCoords(m_pLastMousePos, e.Location, out x, out y, out w, out h);
          int diagIndex = m_fplot.GetDiagramAt(m_pLastMousePos.X, m_pLastMousePos.Y);
          Debug.Assert(diagIndex >= 0, "diagIndex >= 0");
          // A drag under 5 pixels in either direction counts as a click and does not zoom.
          if (h >= 5 && w >= 5)
          {
            PlotDiagram di = m_fplot.GetDiagram(diagIndex);
            Debug.Assert(null!=di, "diag != null");
            PlotAxis xAxis = m_fplot.XAxis;
            PlotAxis yAxis = di.AxisY;
            // The end point is clamped and the rectangle recomputed, so the zoom cannot reach past
            // the diagram vertically.
            Point pt = LimitPointVertically(e.Location, yAxis);
            GetNormalizedCoords(m_pLastMousePos, pt, out x, out y, out w, out h);
            double tMin = xAxis.GlobalToAxis(new Vector2(x,y));
            double tMax = xAxis.GlobalToAxis(new Vector2(x+w,y));
            // Screen Y grows downward, so the bottom edge y+h gives the lower value and the top
            // edge gives the upper one.
            double vMin = yAxis.GlobalToAxis(new Vector2(x,y+h));
            double vMax = yAxis.GlobalToAxis(new Vector2(x,y));
            AxisViewSettings axisX = (AxisViewSettings)xAxis.Config.tag;
            AxisViewSettings axisY = (AxisViewSettings)yAxis.Config.tag;
            axisX.mode = EAxisScaleMode.ZoomRect;
            axisX.dTMin = tMin;
            axisX.dTMax = tMax;
            axisX.dTRange = tMax - tMin;
            axisX.bTickMarkFixedDistance = false;
            axisY.mode = EAxisScaleMode.ZoomRect;
            axisY.dTMin = vMin;
            axisY.dTMax = vMax;
            axisY.dTRange = vMax - vMin;
            axisY.bTickMarkFixedDistance = false;
            m_fplot.ScaleAxes();
          }
        }
        // On every left release, including after a scroll drag, cursors are snapped again and the
        // drag state is cleared.
        SnapCursors();
        m_dragState = EDragState.None;
        UpdateMouseCursor();
      }
      OnMouseUp(e);
    }

    private void Trace_MouseWheel(Object sender, MouseEventArgs e)
    {
      // The integer division gives whole notches. Delta +120 gives 1.2 to the power -1, which
      // narrows the range; -120 gives 1.2, which widens it. A delta below 120 in size gives factor
      // 1. With Control held, only the Y axis zooms.
      double dFactor = Math.Pow(STRETCH_FACTOR, -e.Delta / 120);
      Zoom(dFactor, ((Control.ModifierKeys == Keys.Control)));
      OnMouseWheel(e);
    }

    public void SnapCursors()
    {
      foreach (FCursor fc in FCursors)
        fc.Snap();
    }

    /// <summary>
    /// Converts both pixels to axis values and shifts the window by their difference, so the
    /// content follows the pointer. Mode becomes ZoomRect so automatic scaling no longer overrides
    /// the pan. The check skips shifts that would leave the double range.
    /// </summary>
    private void ScrollVertical(Point pCur, Point pLast)
    {
      int iYIdx = m_fplot.GetSelectedDiagram();
      PlotAxis  pa   = m_fplot.GetYAxis(iYIdx);
      double    dDbl = pa.GlobalToAxis(P2V(pCur)) - pa.GlobalToAxis(P2V(pLast));
      AxisViewSettings vadj = (AxisViewSettings)pa.Config.tag;
      if (dDbl > 0 && vadj.dTMin >= (double.MinValue + dDbl) || dDbl <= 0 && vadj.dTMax <= (double.MaxValue + dDbl))
      {
        vadj.mode = EAxisScaleMode.ZoomRect;
        vadj.dTMin -= dDbl;
        vadj.dTMax -= dDbl;
        m_fplot.ScaleAxes();
      }
    }

    /// <summary>
    /// Same as ScrollVertical, but on the record's time settings, with the bounds check against the
    /// Int64 range.
    /// </summary>
    private void ScrollHorizontal(Point pCur, Point pLast)
    {
      PlotAxis pa = m_fplot.XAxis;
      double dDbl = pa.GlobalToAxis(P2V(pCur)) - pa.GlobalToAxis(P2V(pLast));
      AxisViewSettings vs = Record.ViewSettingsTime;
      if (dDbl > 0 && vs.dTMin >= (Int64.MinValue + dDbl) || dDbl <= 0 && vs.dTMax <= (Int64.MaxValue + dDbl))
      {
        vs.mode = EAxisScaleMode.ZoomRect;
        vs.dTMin -= dDbl;
        vs.dTMax -= dDbl;
        m_fplot.ScaleAxes();
      }
    }    

    private static Vector2 P2V(Point p)
    {
      return new Vector2(p.X, p.Y);
    }

    #region public Stretching and compressing  time
    /// <summary>
    /// A factor below 1 narrows the time window, so less time fills the same width.
    /// </summary>
    public void StretchTime()
    {
      Zoom(1 / STRETCH_FACTOR, false);
    }
    
    public void CompressTime()
    {
      Zoom(STRETCH_FACTOR, false);
    }
    
    public bool CanStretchTime()
    {
      // Narrowing is allowed while the visible range is at least 10.
      const double MIN_RANGE = 10;
      return Record.ViewSettingsTime.dTRange >= MIN_RANGE;
    }    
    
    /// <summary>
    /// Widening is allowed while the range is at most the larger of 10 times the data length and
    /// the configured axis span times 1000. For example, data length 2000 and axis span 5 give a
    /// limit of max(20000, 5000) = 20000.
    /// </summary>
    public bool CanCompressTime()
    {
      const double MIN_RANGE = 10;
      Interval iv = Record.GetTimeRange();
      IAxisSettings axis = Record.TimeAxis;
      double actualrange = axis.Mode == EAxisScaleMode.ZoomRect ? axis.MaxVal-axis.MinVal : axis.Range; 
      return Record.ViewSettingsTime.dTRange <= Math.Max(MIN_RANGE * iv.Length, actualrange*1000);
    }

    /// <summary>
    /// Shrinking needs the range relative to dTMin, scaled by the factor, to stay at least 1e-14 in
    /// size. Growing needs the new bounds around the midpoint, and the new range, to stay within
    /// double limits.
    /// </summary>
    private static bool CanZoomY(double dFactor, AxisViewSettings vs)
    {
      if (dFactor < 1)
        return Math.Abs(dFactor * (vs.dTRange / vs.dTMin)) >= 1e-14;
      
      double r = vs.dTRange;
      double m = vs.dTMin/2 + vs.dTMax/2;
      double h = r/2;
      return (m + h * dFactor <= double.MaxValue && m - h * dFactor >= double.MinValue && vs.dTRange <= double.MaxValue / dFactor);
    }

    /// <summary>
    /// A factor above 1 widens the window and below 1 narrows it. Y-only zoom acts on the selected
    /// diagram's settings; otherwise the record's time settings are used. Factors of zero or less
    /// are rejected.
    /// </summary>
    void Zoom(double dFactor, bool bOnlyYAxis)
    {
      if (dFactor <= 0)
        throw new ArgumentException("Invalid zoom factor");

      AxisViewSettings vs = null;
      bool bValid = true;
      if (bOnlyYAxis)
      {
        int iYIdx = m_fplot.GetSelectedDiagram();
        vs = (AxisViewSettings)m_fplot.GetYAxis(iYIdx).Config.tag;
        bValid = CanZoomY(dFactor, vs);
      }
      else 
      {
        if (!bOnlyYAxis)
        {
          vs = Record.ViewSettingsTime;
          bValid = (dFactor >= 1 || CanStretchTime()) && (dFactor <= 1 || CanCompressTime());
        }
      }

      if (bValid)
      {
        Debug.Assert(vs != null);
        double dRange = vs.dTMax - vs.dTMin;
        double dNewRng = Math.Min(double.MaxValue, dRange * dFactor);
        // Zooms around the middle. For example, 2000..5000 with factor 1.2 gives range 3600 around
        // 3500, that is 1700..5300. A Y axis in All mode switches to ZoomRect here.
        if (EAxisScaleMode.ZoomRect == vs.mode || (vs.mode == EAxisScaleMode.All && bOnlyYAxis))
        {
          vs.mode = EAxisScaleMode.ZoomRect;
          double dMiddle = vs.dTMin/2 + vs.dTMax/2;
          vs.dTMin = Math.Max(double.MinValue, dMiddle - dNewRng / 2);
          vs.dTMax = Math.Min(double.MaxValue, dMiddle + dNewRng / 2);
          vs.dTRange = dNewRng;
          vs.bTickMarkFixedDistance = false;
        }
        else if (EAxisScaleMode.AutoFit == vs.mode || (vs.mode == EAxisScaleMode.All && !bOnlyYAxis))
        {
          vs.mode = EAxisScaleMode.AutoFit;
          // AutoFit keeps the right edge fixed. For example, dTMax 5000 with new range 3600 gives
          // dTMin 1400, and UpdatePlotScales then re-derives the window from the data.
          vs.dTMin = Math.Max(double.MinValue, vs.dTMax - dNewRng);
          vs.dTRange = dNewRng;
          vs.bTickMarkFixedDistance = false;
        }

        UpdatePlotScales();
        // The time mapping may have changed, so cursors are snapped again.
        SnapCursors();
      }
    }
    #endregion

    /// <summary>
    /// Empty override, so the base wheel handling is skipped. Zooming with the wheel happens in
    /// Trace_MouseWheel instead.
    /// </summary>
    protected override void OnMouseWheel(MouseEventArgs e)
    {
    }

    /// <summary>
    /// Returning the current display location stops this control from scrolling when the inner plot
    /// receives focus.
    /// </summary>
    protected override Point ScrollToControl(Control activeControl)
    {
      return DisplayRectangle.Location;
    }
    
    protected override void OnScroll(ScrollEventArgs se)
    {
      // Cursors are drawn with the scroll offset, so a repaint is needed after scrolling.
      m_fplot.Invalidate();
      base.OnScroll(se);
    }

    private void Trace_KeyDown(object sender, KeyEventArgs e)
    {
      // Pressing Control during a scroll drag switches to vertical panning. The main-keyboard plus
      // and minus keys are mapped to the numeric keypad keys so both zoom.
      if (e.Control && m_dragState == EDragState.Scroll)
        SetVScroll(true);
      Keys k = e.KeyCode;
      if (k == Keys.Oemplus)
        k = Keys.Add;
      else if (k == Keys.OemMinus)
        k = Keys.Subtract;

      switch (k)
      {  
        case Keys.Tab:
          // Cycles through diagrams with wraparound; Shift goes backwards. For example, with 3
          // diagrams and 2 selected, Tab selects 0.
          int iNew = m_fplot.GetSelectedDiagram()+((e.Shift ? -1 : 1));
          if (iNew < 0)
            iNew = m_fplot.NumDiagrams-1;
          else if (iNew >= m_fplot.NumDiagrams)
            iNew = 0;
          m_fplot.SelectDiagram(iNew);
          break;

        case Keys.Back:
          ResetViewSettings();
          break;

        case Keys.Up:
          {
            int iVScroll = (e.Control) ? 20 : SCROLL_OFFSET;
            // Acts like a drag of the given number of pixels between two synthetic points.
            ScrollVertical(new Point(0, 0), new Point(0, -iVScroll));
          }
          break;

        case Keys.Down:
          {
            int iVScroll = (e.Control) ? 20 : SCROLL_OFFSET;
            ScrollVertical(new Point(0, 0), new Point(0, iVScroll));
          }
          break;

        case Keys.Left:
        case Keys.Right:
          HandleLeftRight(e);
          break;

        case Keys.Add:
        case Keys.Subtract: 
          double dFactor = k == Keys.Add ? 1 / STRETCH_FACTOR : STRETCH_FACTOR;
          Zoom(dFactor,(ModifierKeys == Keys.Control));
          break;
      }
    }

    /// <summary>
    /// With Alt held or no cursors, pans time by 10 pixels, or 20 with Control. Otherwise it moves
    /// the selected cursor by one sample. With Shift and exactly two cursors, it moves the
    /// unselected one instead.
    /// </summary>
    private void HandleLeftRight(KeyEventArgs e)
    {
      int iKey = (e.KeyCode == Keys.Left) ? -1 : 1;

      IList<FCursor> cursors = FCursors;
      if (e.Alt || (cursors.Count == 0))
      {
        int iDiff = iKey * (e.Control ? 20 : SCROLL_OFFSET);
        ScrollHorizontal(new Point(0, 0), new Point(iDiff, 0));
      }
      else
      {
        FCursor fc = Fun.Find<FCursor>(fc_ => fc_.Selected, cursors);
        if (fc == null)
          return;
        if (e.Shift && cursors.Count == 2)
        {
          // change current
          fc = (fc == cursors[0])?cursors[1]:cursors[0];
        }
        if (iKey == 1)
          fc.MoveToNextSample();
        else
          fc.MoveToPrevSample();
      }
    }

    private void Trace_KeyUp(object sender, KeyEventArgs e)
    {
      // Key value 17 is the Control key. Releasing it during a scroll drag returns to horizontal
      // panning.
      if (e.KeyValue == 17 && m_dragState == EDragState.Scroll)
        SetVScroll(false);
    }


    /// <summary>
    /// Runs on the inner plot's Paint event and draws the zoom rectangle, trigger lines and cursors
    /// on top.
    /// </summary>
    private void OnPaint(Object sender, PaintEventArgs e)
    {
      if (m_dragState == EDragState.ZoomRect)
      {
        int ox = Math.Min(m_pLastMousePos.X,m_pCurMousePos.X);
        int oy = Math.Min(m_pLastMousePos.Y,m_pCurMousePos.Y);
        int ow = Math.Abs(m_pCurMousePos.X-m_pLastMousePos.X);
        int oh = Math.Abs(m_pCurMousePos.Y-m_pLastMousePos.Y);
        using (Pen penZoomRect = new Pen(Color.Gray,1))
        {
          penZoomRect.DashStyle = DashStyle.Dash;
          e.Graphics.DrawRectangle(penZoomRect,ox,oy,ow,oh);
        }
      }

      TraceRec tr = Record;
      List<ulong> l = tr.Status.alTriggerTimeStampHistory;
      if (l != null)
      {
        foreach (ulong hwms in l)
        {
          // Trigger timestamps are multiplied by 1000 unless the record already uses microseconds.
          ulong hmics = tr.MicroSeconds ? hwms : hwms * 1000;
          m_fplot.DrawVLine(e.Graphics, m_penTriggerLine, hmics);
        }
      }

      foreach (FCursor cur in m_cursors)
        cur.Draw(e.Graphics, m_penCursor, -AutoScrollPosition.Y, ClientSize.Height);
    }

    internal TraceSignal SelectedSignal
    {
      // Falls back to the record's first signal when none was set. The null-conditional operators
      // give null when the record or its signal list is null.
      get { return m_selectedSignal ?? Record?.Signals?.FirstOrDefault(); }
      set { m_selectedSignal = value; }
    }

    internal EDragState DragState
    {
      get { return m_dragState; }
    }

    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(Plotter));
      this.m_fplot = new FPlotControl();
      this.SuspendLayout();
      //
      // m_fplot
      //
      resources.ApplyResources(this.m_fplot, "m_fplot");
      this.m_fplot.MultiChannel = false;
      this.m_fplot.Name = "m_fplot";
      this.m_fplot.Paint += new PaintEventHandler(this.OnPaint);
      this.m_fplot.KeyDown += new KeyEventHandler(this.Trace_KeyDown);
      this.m_fplot.KeyUp += new KeyEventHandler(this.Trace_KeyUp);
      this.m_fplot.MouseDown += new MouseEventHandler(this.Trace_MouseDown);
      this.m_fplot.MouseMove += new MouseEventHandler(this.Trace_MouseMove);
      this.m_fplot.MouseUp += new MouseEventHandler(this.Trace_MouseUp);
      // 
      // Plotter
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      this.Controls.Add(this.m_fplot);
      this.Name = "Plotter";
      resources.ApplyResources(this, "$this");
      this.ResumeLayout(false);
    }
    #endregion
  }
}
