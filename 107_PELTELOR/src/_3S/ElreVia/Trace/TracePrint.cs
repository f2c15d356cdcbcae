/*
 * Prints a trace record in one of two modes chosen by the print context: a file printout with the
 * signal plot followed by the record's settings, or a documentation printout that lists the
 * settings as text lines. PrintPage is called once per page and keeps its position between calls
 * in _nCurrentLine and _bFirstPage, returning true while another page must follow. In
 * documentation mode the key/value lines are built once, and each TracePrintLine measures itself
 * and reports -1 when it no longer fits, which ends the page. In file mode the first page plots
 * the diagrams, trigger marks and cursors, then draws a legend, trigger text, configuration and
 * comment below them. If a trial draw shows that this description would run past the page, the
 * plot takes the whole first page and the description is printed at the top of a second page.
 */
namespace PELTELOR.ElreVia.Trace
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Linq;
	using System.Windows.Forms;
	using PELTELOR.ElreVia.Core.Printing;
	using PELTELOR.ElreVia.FPlot;
    using PELTELOR.ElreVia.TraceObject;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.Utilities;
	

	/// <summary>
	/// One printable text line: either a single text held in the key, or a key followed by a value
	/// that wraps in the column to the right of the key, both shifted right by the measured width
	/// of the indent text.
	/// </summary>
	class TracePrintLine
	{
		// ------------------------------------------------------------
		// TracePrintLine members
		// ------------------------------------------------------------
		private string _stKey = string.Empty;
		private string _stValue = string.Empty;
		private string _stIndentText = string.Empty;

		public TracePrintLine(string stKey, string stValue, string stIndentText)
		{
			_stKey = stKey;
			_stValue = stValue;
			_stIndentText = stIndentText;
		}

		/// <summary>
		/// Value and indent stay empty, so only the key is drawn; a key of a single space yields a
		/// blank line one font-height tall.
		/// </summary>
		public TracePrintLine(string stKey)
		{
			_stKey = stKey;
		}

        // returns nConsumedHeight
		public int Print(Graphics g, Rectangle pageRect, Font font, Brush brush)
		{
			// position of top edge of current text line
			
			int nTop = pageRect.Top;
			
			// width of indent
			int nIndent = 0;
			// The indent text is only measured and never drawn, so with "XXX" both parts start
			// that many pixels to the right of the page edge.
			if (_stIndentText != string.Empty) {
				System.Drawing.SizeF size = new System.Drawing.SizeF();
				size = g.MeasureString(_stIndentText, font, pageRect.Width);
				System.Drawing.Size siT;
				siT = size.ToSize();
				nIndent = siT.Width; 
			}
			
			// width of maximum space which can be used for text line
			int nMaxSpace = pageRect.Width - nIndent;

			// height of (multiline) text line
			int nHeight = 0;
			// width of "key" part
			int nWidthKey = 0;
			
			// The key is measured against the full remaining width and the value gets what is
			// left. For example, with 600 px available and a 150 px key, the value wraps within
			// 450 px, and the line is as tall as the taller of the two.
			if (_stKey != string.Empty) {
				Size sizeKey = g.MeasureString(_stKey, font, nMaxSpace).ToSize();
				Size sizeValue = g.MeasureString(_stValue, font, nMaxSpace - sizeKey.Width).ToSize();
				
				nHeight = Math.Max(sizeKey.Height, sizeValue.Height);
				nWidthKey = sizeKey.Width;
			} else {
				// With an empty key the value may wrap across the whole width after the indent.
				SizeF size = new System.Drawing.SizeF();
				size = g.MeasureString(_stValue, font, nMaxSpace);
				System.Drawing.Size siT;
				siT = size.ToSize();
				nHeight = siT.Height;
			}

			// check if last line is at bottom of page
			if (nTop + nHeight > pageRect.Bottom) {
				// Nothing is drawn when the line would end below the page bottom, and the caller
				// treats any negative result as a full page.
				return -1;	// triggers new page
			}

			
			// print line, might consist of two parts
			Rectangle r = new Rectangle(pageRect.X + nIndent, nTop, pageRect.Width - nIndent, nHeight);

			if (_stKey != string.Empty)
			{
				g.DrawString(_stKey, font, brush, r);
				
				// Shifting the rectangle by the key width makes the value start where the key
				// ends, matching the width the value was measured with.
				r.X += nWidthKey;	// indent second part
				r.Width -= nWidthKey;
			}

			if (_stValue != string.Empty)
				g.DrawString(_stValue, font, brush, r);
			
			// The caller adds this height to its running top, so the next line starts directly
			// below this one.
			return nHeight;
		}
	}

	/// <summary>
	/// Holds the printing state that must survive from one PrintPage call to the next: the current
	/// documentation line, the first-page flag and the graphics of the page in progress.
	/// </summary>
	class TracePrintPainter : System.IDisposable, IPrintPainterEx
	{
		// ------------------------------------------------------------
		// TracePrintPainter members
		// ------------------------------------------------------------
		private ITraceEditor _trace;
		/// <summary>
		/// -1 means the documentation lines have not been built yet; otherwise it is the index of
		/// the next line to print.
		/// </summary>
		private int _nCurrentLine;
		private Font _font;
		private Brush _brush;
		private int _nTextHeight;
		/// <summary>
		/// Page rectangle moved to the origin. PrintRecord sets it after it translates the
		/// graphics, so all file-mode drawing uses page-relative coordinates.
		/// </summary>
		private Rectangle _rectPage;
		private Graphics _g;
		/// <summary>
		/// Cleared only when the first file page ends early, so the next call prints the
		/// description alone at the top of the page.
		/// </summary>
		private bool _bFirstPage;
		private List<TracePrintLine> _alTracePrintLines;
		
		/// <summary>
		/// BORDER_LEFT is also the x where the legend samples begin, and BORDER_BOTTOM doubles as
		/// the length of each legend sample line.
		/// </summary>
		private const int BORDER_LEFT = 140;    // Y-scala
		private const int BORDER_BOTTOM = 75;   // X-scala

		/// <summary>
		/// Subtracted once for each gap between diagrams before the remaining height is shared
		/// among them.
		/// </summary>
		private const int SPACER = 50;          // between diagrams
		
		private IDisplayDriver _driver;

		public TracePrintPainter(ITraceEditor trace)
		{
			System.Diagnostics.Debug.Assert(trace != null);
			_trace = trace;
			// The font is taken from the editor's control and is not disposed by this painter.
			_font = _trace.Control.Font;
			_brush = new SolidBrush(Color.Black);
			_nCurrentLine = -1;
			_nTextHeight = 20; // just initial value not 0
			_g = null;	
			_bFirstPage = true;
			_alTracePrintLines = new List<TracePrintLine>();

            _driver = new DisplayDriverWinForms();
		}

		#region IDispose member
		
		/// <summary>
		/// Releases only the brush the constructor created.
		/// </summary>
		public void Dispose()
		{
			if (_brush != null) {
				_brush.Dispose();
				_brush = null;
			}
		}

		#endregion

		#region IPrintPainter

		public bool PrintPage(IPrintContext ctx, out int nConsumedHeight)
		{
			// The context must also implement IPrintContext2, or this cast throws an
			// InvalidCastException.
			IPrintContext2 ctxTrace = (IPrintContext2)ctx;

			nConsumedHeight = 0;
			// Stored per page because every helper draws through _g rather than through the
			// context.
			_g = ctx.Graphics;

			switch (ctxTrace.TypeOfPrint) 
			{
				case PrintType.File:
					return PrintFile(ctx, out nConsumedHeight);
				case PrintType.Documentation:
					return PrintDocumentation(ctx, out nConsumedHeight);
			}
			// A print type not handled above prints nothing and ends the job.
			return false;
		}
		
		#endregion

		/// <summary>
		/// Returns true at most once, when the plot needs the whole first page. Because _bFirstPage
		/// is then cleared, the following call prints only the description and returns false, so a
		/// file printout has at most two pages.
		/// </summary>
		private bool PrintFile(IPrintContext ctx, out int nConsumedHeight)
		{
			nConsumedHeight = 0;
		
			if (PrintRecord(ctx, out nConsumedHeight))
			{
				_bFirstPage = false;
				return true;
			}
			return false;

		}

		/// <summary>
		///  Returns false if finished, true if page complete
		/// </summary>
		private bool PrintDocumentation(IPrintContext ctx, out int nConsumedHeight)
		{
			nConsumedHeight = 0;
			// The lines are built on the first call only, and later pages resume at _nCurrentLine.
			if (_nCurrentLine == -1)
			{
				_alTracePrintLines = CreateDocumentationLines();
				_nCurrentLine = 0;
			}

			int nTop = ctx.ThisPageRect.Top;
			while (_nCurrentLine < _alTracePrintLines.Count)
			{
				TracePrintLine line = _alTracePrintLines[_nCurrentLine];
				// The rectangle runs from the running top to the page bottom. For example, with a
				// page top of 100, a height of 1000 and 300 already used, it covers 400 to 1100.
				Rectangle rect = new Rectangle(ctx.ThisPageRect.X, nTop, ctx.ThisPageRect.Width, ctx.ThisPageRect.Height - nConsumedHeight);
				int nHeight = line.Print(_g, rect, _font, _brush);
				if (nHeight < 0) // page completed
				{
					// A line taller than an empty page is drawn clipped to the page, so the
					// following lines continue on the next page.
					if (nConsumedHeight == 0)
					{
						// The oversized line is drawn with an unbounded height so its own fit
						// check cannot fail again. The clip keeps it inside the page, and
						// restoring the state removes the clip before later drawing.
						GraphicsState state = _g.Save();
						_g.SetClip(ctx.ThisPageRect, CombineMode.Intersect);
						// The height int.MaxValue - nTop keeps nTop + height from overflowing
						// inside Print.
						line.Print(_g, new Rectangle(rect.X, nTop, rect.Width, int.MaxValue - nTop), _font, _brush);
						_g.Restore(state);
						_nCurrentLine++;
					}
					// True asks for another page, which continues at the line that did not fit.
					return true;
				}
				_nCurrentLine++;

				nTop += nHeight;
				nConsumedHeight += nHeight;
			}
			// All lines are printed; nConsumedHeight tells how much of this last page was used.
			return false;
		}

		private List<TracePrintLine> CreateDocumentationLines()
		{
			List<TracePrintLine> alTraceLines = new List<TracePrintLine>();
			string stEmptyLine = " ";
			// Only measured, never printed: it indents every key/value line relative to the
			// headings.
			string stAlignment = "XXX";

			// trace settings
			alTraceLines.Add(new TracePrintLine(Strings.TraceSettings + ": "));

			alTraceLines.Add(new TracePrintLine(stEmptyLine));

			// record parameters
            ITraceRecord3 tr = _trace.Record.Record;

			// record name
			alTraceLines.Add(new TracePrintLine(Strings.Record + " '" + _trace.MetaObject.Name + "':"));

			// trigger variable
			alTraceLines.Add(new TracePrintLine(Strings.TriggerVariable + ": ", PH.DisplayName(tr.stTriggerVariable), stAlignment));

			// trigger edge
			string stTriggerEdge = string.Empty;
            TriggerEdge te = tr.teTriggerEdge;
			// An edge value not listed below leaves the text empty.
			switch (te)
			{
                case TriggerEdge.None:
                    stTriggerEdge = Strings.TextNone;
                    break;
                case TriggerEdge.Positive:
                    stTriggerEdge = Strings.TextPositive;
                    break;
                case TriggerEdge.Negative:
                    stTriggerEdge = Strings.TextNegative;
                    break;
                case TriggerEdge.Both:
                    stTriggerEdge = Strings.TextBoth;
                    break;
			}
			alTraceLines.Add(new TracePrintLine(Strings.TriggerEdge + ": ", stTriggerEdge, stAlignment));

			// PostTrigger
			alTraceLines.Add(new TracePrintLine(Strings.PostTrigger + ": ", tr.uiPostTriggerSamples.ToString(), stAlignment));

			// trigger level
			alTraceLines.Add(new TracePrintLine(Strings.TriggerLevel + ": ", tr.stTriggerLevel, stAlignment));

			// task
			alTraceLines.Add(new TracePrintLine(Strings.Task + ": ", tr.stTaskName, stAlignment));

			// when to record
			alTraceLines.Add(new TracePrintLine(Strings.RecordInEvery + ": ", tr.uiEveryNCycles.ToString() + Strings.thCycle, stAlignment));

			// record condition
			alTraceLines.Add(new TracePrintLine(Strings.RecordCondition + ": ", tr.stCondition, stAlignment));

			// samples count
			alTraceLines.Add(new TracePrintLine(Strings.BufferSize + ": ", tr.uiBufferEntries.ToString(), stAlignment));

			// comment
			alTraceLines.Add(new TracePrintLine(Strings.Comment + ": ", tr.stComment, stAlignment));

			// generate visu code
			alTraceLines.Add(new TracePrintLine(Strings.GenerateVisuCode + ": ", tr.bGenerateVisuCode.ToString(), stAlignment));

			// variable list
			string stVariableList = string.Empty;
			// Names are joined with newlines, so the value wraps into one row per variable in the
			// column right of the key.
			foreach (ITraceVariable mgrVar in tr.VariableList)
			{
				string stVariableName = PH.DisplayName(mgrVar.stVariableName);
				stVariableList += stVariableName + "\n";
			}
			alTraceLines.Add(new TracePrintLine(Strings.Variables + ": ", stVariableList, stAlignment));

			alTraceLines.Add(new TracePrintLine(stEmptyLine));
			alTraceLines.Add(new TracePrintLine(stEmptyLine));

			return alTraceLines;
		}

		/// <summary>
		/// Prints the first file page and reports whether a second page is needed. Here false means
		/// the printout is complete.
		/// </summary>
		private bool PrintRecord(IPrintContext ctx, out int nConsumedHeight)
		{
			TraceRec tr = this._trace.Record;
            ITraceRecord3 mgtr = tr.Record;

			nConsumedHeight = _rectPage.Height;
			
			// After this translation, coordinate 0,0 is the page's top-left corner for all drawing
			// below.
			ctx.Graphics.TranslateTransform(ctx.ThisPageRect.Left, ctx.ThisPageRect.Top);
		
			_rectPage = new Rectangle(0, 0, ctx.ThisPageRect.Width, ctx.ThisPageRect.Height);
			
			// A sample with ascenders, descenders and a bar gives the full line height used as the
			// step between description lines.
			_nTextHeight = _g.MeasureString("GgXxYy|", _font, _rectPage.Width).ToSize().Height;
		
			// The plot takes half the page plus 150 px. For example, a 1000 px page gives 650, and
			// the description starts one text line lower.
			int nGraphHeight = _rectPage.Height / 2 + 150;

			if (_bFirstPage)
			{
				// This must run before PrintSignals, because it draws the description as a trial
				// and then clears the whole page.
				bool bBreakNeeded = PageBreakNeeded(mgtr, nGraphHeight);
				
				if (bBreakNeeded)
				{
					nGraphHeight = _rectPage.Height;	// full page for grid, no space for the description
				}
				
				PrintSignals(tr, nGraphHeight);

				if (bBreakNeeded)
				{
					return true; // continue printing on next page
				}
			}

			// On the first page the description starts one line below the plot; on the second page
			// it starts at the top.
			int nDescTop = _bFirstPage ? nGraphHeight + _nTextHeight : 0;
			PrintDescription(mgtr, nDescTop);
			return false; // no new page needed
		}

		private void PrintSignals(TraceRec tr, int nGraphHeight)
		{		
			// Both using blocks dispose the axis and the sheet once the plot is drawn.
			using (PlotAxis aT = CreateTimeAxis(tr, nGraphHeight))
			using (PlotSheet ps = CreatePlotSheet(tr, aT, nGraphHeight))
				PrintPlotSheet(_trace.Record, aT, ps, nGraphHeight);
		}

        private PlotAxis CreateTimeAxis(TraceRec tr, int nGraphHeight)
        {
			// The time axis origin leaves BORDER_LEFT for the value scales and BORDER_BOTTOM below
			// it for the time scale. On an 800 px page the axis is 660 px long.
			Vector2 v2 = new Vector2(BORDER_LEFT, nGraphHeight - BORDER_BOTTOM);
			double nWidth = _rectPage.Width - BORDER_LEFT;
			
			return new PlotAxis(tr.TAxisConfig, v2, nWidth, _driver);
        }

        private PlotSheet CreatePlotSheet(TraceRec tr, PlotAxis aT, int nGraphHeight)
        {
			// The same interval and spacing callbacks are passed for both pairs, so every axis is
			// configured from its own config tag.
			FixedScaler fs = new FixedScaler(
				GetAxisInterval, 
				GetAxisInterval, 
				GetFixedSpacing, 
				GetFixedSpacing);

            PlotSheet ps = new PlotSheet(
				new Vector2(_rectPage.Width, _rectPage.Height),
				fs, _driver, true);

            ps.AddAxis(aT);

            int nSignalDiagrams = tr.Diagrams.Count();
            // Without diagrams the sheet holds only the time axis.
            if (nSignalDiagrams == 0) // empty diagram
                return ps;

            // The height above the time axis, less the gaps, is shared equally. For example, y 575
            // with 3 diagrams gives (575 - 100) / 3 = 158 px each.
            int nTempPH = (int)(aT.Pos.y - (nSignalDiagrams - 1) * SPACER) / nSignalDiagrams;
            int nOffset = 0;

            foreach (TraceDiag diag in tr.Diagrams)
            {
                PlotDiagram pd = null;
                foreach (TraceSignal sig in diag.Signals)
                    if (sig.Visible)
                    {                     
						// The value axis sits at the lower edge of the diagram's slot, which
						// starts at nOffset.
						Vector2 v2DPos = new Vector2(BORDER_LEFT, nOffset + nTempPH); 

						// A diagram and its axis are created on its first visible signal, so a
						// diagram with no visible signal takes no slot and no spacer, though it
						// still counted in the division above.
						if (pd == null)
                        {
							PlotAxis aV = new PlotAxis(diag.YAxisConfig, v2DPos, nTempPH, _driver);
							pd = new PlotDiagram(diag.PlotDiagramConfig, aT, aV, _driver, true);                            

							nOffset += nTempPH + SPACER;

                            ps.AddAxis(aV);
                            ps.AddDiagram(pd);
                        }
                        pd.AddPlot(sig.PlotConfig);
                    }
            }

            return ps;
        }

		/// <summary>
		/// Empty callback given to the cursor copies, which are only drawn and never moved.
		/// </summary>
		private static void Nop()
		{} 

		private void PrintPlotSheet(TraceRec tr, PlotAxis aT, PlotSheet ps, int nGraphHeight)
		{
			ps.ScaleAxes();

			// The caller's smoothing mode is restored after the plot, trigger lines and cursors
			// are drawn.
			SmoothingMode oldSmoothingMode = _g.SmoothingMode;
			_g.SmoothingMode = SmoothingMode.HighQuality;
			
			using (IDrawContext dc = new DrawContextWinForms(_g))
			{
				ps.Draw(dc);
			
				List<ulong> trigTimestamps = tr.Status.alTriggerTimeStampHistory;

				// Each recorded trigger time is drawn as a 2 px vertical line on the time axis; a
				// null history skips this.
				if (trigTimestamps != null)
				using (Pen penSelected = new Pen(Color.Black, 2))
				{
					foreach (ulong ts in trigTimestamps)
					{
						FPlotControl.DrawVLine(_g, 0, aT, penSelected, ts);
					}
				}
			}
			
			using (Pen cursorPen = new Pen(Color.Black))
			{			
				foreach (FCursor oldCursor in _trace.FCursors)
				{
					// Each editor cursor is recreated on the print time axis: its x value is
					// converted to a page x and rounded, and its selection state is copied before
					// it is drawn down to nGraphHeight.
					FCursor c = new FCursor(
                        (int)Math.Round(aT.AxisToGlobal(oldCursor.GetXValue()).x),
						aT,
						Nop);

					c.SetSelected(oldCursor.Selected);
					c.Draw(_g, cursorPen, 0, nGraphHeight);
				}
			}
			
			_g.SmoothingMode = oldSmoothingMode;
		}

        private static Interval GetAxisInterval(PlotAxis aT)
        {
            // The axis config tag must be an AxisViewSettings, or the cast throws.
            var axis = (Trace.Configuration.Appearance.AxisViewSettings) aT.Config.tag;
            return new Interval(axis.dTMin, axis.dTMax);
        }

        private static bool GetFixedSpacing(PlotAxis a)
        {
            return ((Trace.Configuration.Appearance.AxisViewSettings)a.Config.tag).bTickMarkFixedDistance;
        }        

        /// <summary>
        /// Draws the legend, trigger text, configuration and comment in that order, each starting
        /// at the y returned by the one before, and returns the final y.
        /// </summary>
        private int PrintDescription(ITraceRecord3 tr, int nDescTop)
		{
            int iY = nDescTop;

			// configuration
            iY = PrintLegend(tr, iY);
			iY = PrintTrigger(iY);
			iY = PrintRecordDescription(tr, iY);
			iY = PrintRecordComment(tr, iY, _rectPage.Height);
			return iY;
		}

        /// <summary>
        /// Does a trial draw of the description where it would follow the plot, erases the page to
        /// white, and compares the end y with the page bottom. For example, a 1000 px page with a
        /// 650 px plot and 20 px text starts the description at 670 and breaks if it ends past
        /// 1000.
        /// </summary>
        private bool PageBreakNeeded(ITraceRecord3 tr, int nGraphHeight)
		{
			int nDescTop = nGraphHeight + _nTextHeight;
			int nConsumedHeight = PrintDescription(tr, nDescTop);

			_g.Clear(Color.White);

			return nConsumedHeight > _rectPage.Top + _rectPage.Height;
		}

		private int PrintTrigger(int iY)
		{
			string stTrigger = _trace.GetTriggerText();
			if (stTrigger == string.Empty)
				return iY;

			// This holds the height of the wrapped trigger text; one extra text line is added as a
			// gap.
			int nTextWidth = _g.MeasureString(stTrigger, _font, _rectPage.Width).ToSize().Height;
			_g.DrawString(stTrigger, _font, _brush, 0, iY);
			return iY + nTextWidth + _nTextHeight;
		}

		/// <summary>
		/// For each variable, draws a 75 px sample in the variable's colour in a style chosen by
		/// its graph type, then the variable's name and, if there is one, its cursor value.
		/// </summary>
		private int PrintLegend(ITraceRecord tr, int iY)
		{			
			int nLineLength = BORDER_BOTTOM;
			int nDistBetween = 3;
			int nWidth = _rectPage.Width;

			PointF p = new PointF(BORDER_LEFT, iY);
            foreach (ITraceVariable mgrVar in tr.VariableList)
            {
            	switch (mgrVar.nGraphType)
            	{
            	case 2: // check
            	{
            		// The symbol size is 15% of the text height. At 20 px that is 3 px, giving 75
            		// / 13 = 5 crosses spaced 13 px apart.
            		int nSymbolSize = (int)(_nTextHeight * 0.15);
            		int nSymbolDistance = 10;
            		int nSymbolCount = nLineLength / (nSymbolSize + nSymbolDistance);
            		Pen pen = new Pen(new SolidBrush(Color.FromArgb(mgrVar.nGraphColor)), 3);

            		PointF pZ = new PointF(p.X + nSymbolSize, p.Y + _nTextHeight / 2);

            		for (int i = 0; i < nSymbolCount; ++i)
            		{
            			_g.DrawLine(pen, pZ.X - nSymbolSize, pZ.Y - nSymbolSize, pZ.X + (float)(nSymbolSize), pZ.Y + nSymbolSize);
            			_g.DrawLine(pen, pZ.X + nSymbolSize, pZ.Y - nSymbolSize, pZ.X - (nSymbolSize), pZ.Y + nSymbolSize);
            			pZ.X += nSymbolSize + nSymbolDistance;
            		}
            		break;
            	}            		
            	case 4: // graphbit
            	{
            		int nSymbolDistance = 10;
            		Pen pen = new Pen(new SolidBrush(Color.FromArgb(mgrVar.nGraphColor)), 5);

            		// These three strokes draw a step: low on the left half, a vertical rise, then
            		// high on the right half.
            		_g.DrawLine(pen, p.X, p.Y + _nTextHeight - nSymbolDistance, p.X + nLineLength / 2, p.Y + _nTextHeight - nSymbolDistance);
            		_g.DrawLine(pen, p.X + nLineLength / 2, p.Y + _nTextHeight - nSymbolDistance, p.X + nLineLength / 2, p.Y + nSymbolDistance);
            		_g.DrawLine(pen, p.X + nLineLength / 2, p.Y + nSymbolDistance, p.X + nLineLength, p.Y + nSymbolDistance);
                    break;
            	}
            	case 5:
            	{
					int nSymbolSize = (int)(_nTextHeight * 0.15);
					int nSymbolDistance = 10;
					int nSymbolCount = nLineLength / (nSymbolSize + nSymbolDistance);
					Brush pointBrush = new SolidBrush(Color.FromArgb(mgrVar.nGraphColor));

					PointF pZ = new PointF(p.X + nSymbolSize, p.Y + _nTextHeight / 2);

					for (int i = 0; i < nSymbolCount; ++i)
					{
						// Dots are placed with the same spacing as the crosses of type 2.
						_g.FillEllipse(pointBrush, pZ.X - 1, pZ.Y - 1, 5, 5);
						pZ.X += nSymbolSize + nSymbolDistance;
					}
					break;
            	}
            	default: // graph, graphbits
            	{
                    Pen pen = new Pen(new SolidBrush(Color.FromArgb(mgrVar.nGraphColor)), 5);

            		// Any other graph type is shown as a plain line at mid-height of the text
            		// line.
            		_g.DrawLine(pen, p.X, p.Y + _nTextHeight / 2, p.X + nLineLength, p.Y + _nTextHeight / 2);
            		break;
            	}

            	}
                
                // printing the variable name
            	string stVariableValue = _trace.GetFCursorValue(mgrVar);
            	
            	string stVariableName = PH.DisplayName(mgrVar.stVariableName);
            	// A colon is added only when a cursor value follows the name.
            	if (stVariableValue != string.Empty)
            		stVariableName += ": ";
            	_g.DrawString(stVariableName, _font, _brush, p.X + nLineLength + nDistBetween, p.Y );

                int nTextWidth = _g.MeasureString(stVariableName, _font, nWidth).ToSize().Width;
            	
            	// The value starts after the measured width of the name, colon included.
            	if (stVariableValue != string.Empty)
            		_g.DrawString(stVariableValue, _font, _brush, p.X + nTextWidth + nLineLength + nDistBetween, p.Y);

                p.Y += _nTextHeight;
            }

            // Two empty lines separate the legend from the trigger text.
            return (int)p.Y + _nTextHeight*2;
		}

		/// <summary>
		/// Each setting takes exactly one text-line step with no wrap check, so a long value can
		/// overrun the page width.
		/// </summary>
		private int PrintRecordDescription(ITraceRecord3 tr, int iY)
		{           
			int nTemp = iY;

			_g.DrawString(Strings.Configuration + ": ", _font, _brush, 0, nTemp);
			nTemp += _nTextHeight;

			// trigger variable
			_g.DrawString("\t" + Strings.TriggerVariable + ": " + tr.stTriggerVariable, _font, _brush, 0, nTemp);
			nTemp += _nTextHeight;

			// trigger edge
			string stTriggerEdge = string.Empty;
			switch (tr.teTriggerEdge)
			{
                case TriggerEdge.None:
                    stTriggerEdge = Strings.TextNone;
                    break;
                case TriggerEdge.Positive:
                    stTriggerEdge = Strings.TextPositive;
                    break;
                case TriggerEdge.Negative:
                    stTriggerEdge = Strings.TextNegative;
                    break;
                case TriggerEdge.Both:
                    stTriggerEdge = Strings.TextBoth;
                    break;  
			}
			_g.DrawString("\t" + Strings.TriggerEdge + ": " + stTriggerEdge, _font, _brush, 0, nTemp);
			nTemp += _nTextHeight;

			// PostTrigger
			_g.DrawString("\t" + Strings.PostTrigger + ": " + tr.uiPostTriggerSamples, _font, _brush, 0, nTemp);
			nTemp += _nTextHeight;

			// trigger level
			_g.DrawString("\t" + Strings.TriggerLevel + ": " + tr.stTriggerLevel, _font, _brush, 0, nTemp);
			nTemp += _nTextHeight;
			
			// task
			_g.DrawString("\t" + Strings.Task + ": " + tr.stTaskName, _font, _brush, 0, nTemp);
			nTemp += _nTextHeight;
			
			// when to record
			_g.DrawString("\t" + Strings.RecordInEvery + ": " + tr.uiEveryNCycles + Strings.thCycle, _font, _brush, 0, nTemp);
			nTemp += _nTextHeight;
			
			// record condition
			_g.DrawString("\t" + Strings.RecordCondition + ": " + tr.stCondition, _font, _brush, 0, nTemp);
			nTemp += _nTextHeight;
			
			// samples count
			_g.DrawString("\t" + Strings.BufferSize + ": " + tr.uiBufferEntries, _font, _brush, 0, nTemp);
			nTemp += _nTextHeight;

			//generate visu code
			_g.DrawString("\t" + Strings.GenerateVisuCode + ": " + tr.bGenerateVisuCode.ToString(), _font, _brush, 0, nTemp);
			nTemp += _nTextHeight;

			return nTemp;
		}

        // for printing
        private int PrintRecordComment(ITraceRecord tr, int iY, int nPageHeight)
		{
			int nWidth = _rectPage.Width;
			string stTemp = "\t" + Strings.Comment + ": ";
            int nCommentStart = _g.MeasureString(stTemp, _font, nWidth).ToSize().Width;

            // The comment wraps in a box to the right of the label and is clipped at the page
            // bottom. Only two text lines are added to y, whatever its wrapped height.
            RectangleF rect = new RectangleF(nCommentStart, iY, nWidth - nCommentStart, nPageHeight - iY);

			_g.DrawString(stTemp, _font, _brush, 0, iY);
			_g.DrawString(tr.stComment, _font, _brush, rect);
            return iY + 2 * _nTextHeight;
		}
	}
}
