/*
 * Draws a small "RETURN" label just past the end of the last text line, but only while an online
 * application is set. The label is yellow when the current statement is the implicit return. It is
 * coral-tinted when a breakpoint sits at the implicit return position, and gray otherwise.
 * Initialize subscribes to the breakpoint set, cleared and changed events, and Uninitialize
 * removes those handlers; each handler only invalidates, so the label is repainted with current
 * breakpoint state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.IECTextEditor
{
	class ImplicitReturnExtension : CurrentStatementExtension
	{
		public override void Initialize(IECTextEditor textEditor)
		{
			base.Initialize (textEditor);
			APEnvironment.BPMgr.BreakpointSet += new PELTELOR.ElreVia.Breakpoints.BPEventHandler (OnBreakpointSet);
			APEnvironment.BPMgr.BreakpointCleared += new PELTELOR.ElreVia.Breakpoints.BPEventHandler(OnBreakpointCleared);
			APEnvironment.BPMgr.BreakpointChanged += new PELTELOR.ElreVia.Breakpoints.BPEventHandler (OnBreakpointChanged);
		}

		public override void  Uninitialize()
		{
			base.Uninitialize ();
			// Removing with freshly created delegates works because delegate equality compares
			// target and method, so these match the ones added in Initialize.
			APEnvironment.BPMgr.BreakpointSet -= new PELTELOR.ElreVia.Breakpoints.BPEventHandler (OnBreakpointSet);
			APEnvironment.BPMgr.BreakpointCleared -= new PELTELOR.ElreVia.Breakpoints.BPEventHandler (OnBreakpointCleared);
			APEnvironment.BPMgr.BreakpointChanged -= new PELTELOR.ElreVia.Breakpoints.BPEventHandler (OnBreakpointChanged);
		}

		public override void PaintValidLine(Graphics g, int nScreenLine, int nPhysicalLine, int nStart, int nEnd, int y)
		{
			base.PaintValidLine (g, nScreenLine, nPhysicalLine, nStart, nEnd, y);

			// The label belongs only to the last physical line (LineCount - 1), after its end
			// offset.
			if (_textEditor.OnlineState.OnlineApplication!=Guid.Empty && nPhysicalLine == _textEditor.SynEdControl.Buffer.LineCount - 1)
			{
				int offset = _textEditor.SynEdControl.Buffer.GetLineEndOffset(nPhysicalLine);							
				int x = ((Point)_textEditor.SynEdControl.OffsetToXY(nPhysicalLine, offset)).X;

				bool bCurrentImplicitReturnStatement = _bHasCurrentStatement && _bImplicitReturn;								
				bool bEnabled;
				bool bBreakpointOnImplicitReturn = IsBreakpointOnImplicitReturn(out bEnabled);
				
				//fill with default colors
				Color fill = Color.LightGray;
				Color penDark_fill = ControlPaint.Dark(fill);

				// Being the current statement takes precedence over any breakpoint coloring.
				if (bCurrentImplicitReturnStatement)
				{
					// fill with yellow ...							
					fill = Color.Yellow;
					penDark_fill = ControlPaint.Dark(fill);
				}
				else if (bBreakpointOnImplicitReturn)
				{
					//... or red on breakpoint
					fill = bEnabled ? Color.LightCoral : Color.LightGray;
					penDark_fill = ControlPaint.Dark(Color.LightCoral);
				}

				using (Font font = new Font(FontFamily.GenericSansSerif, 0.75f * OptionsHelper.FontSize))
				{
					using (Brush brFill = new SolidBrush(fill))
					{
						using (Brush brText = new SolidBrush(penDark_fill))
						{
							using (Pen penBorder = new Pen(penDark_fill))
							{
								Size size = g.MeasureString("RETURN", font, -1).ToSize();

								Rectangle rect = 
									new Rectangle(
									x, 
									y + (_textEditor.SynEdControl.TextArea.LineHeight - size.Height) / 2, 
									size.Width +1, 
									size.Height);			

								g.FillRectangle(brFill, rect);
								g.DrawRectangle(penBorder, rect);
								g.DrawString("RETURN", font, brText, rect);							
							}						
						}
					}
				}						
			}
		}

		/// <summary>
		/// Return if a breakpoint is set on the implicit return at the end of the current function.
		/// </summary>
		private bool IsBreakpointOnImplicitReturn(out bool bEnabled)
		{
			bEnabled = false;

			PELTELOR.ElreVia.Breakpoints.IBP[] breakpoints = APEnvironment.BPMgr.GetBreakpoints(
				_textEditor.OnlineState.OnlineApplication,
				_textEditor.ProjectHandle,
				_textEditor.ObjectGuid,
				_textEditor.OnlineState.InstancePath);
			System.Diagnostics.Debug.Assert(breakpoints != null);

			long position;
			int length;
			// Without a known implicit return position no breakpoint can match, and bEnabled stays
			// false.
			if(!APEnvironment.BPMgr.GetImplicitReturnPosition(_textEditor.ProjectHandle, _textEditor.ObjectGuid, out position, out length))
			{
				return false;
			}
		
			foreach (PELTELOR.ElreVia.Breakpoints.IBP bp in breakpoints)
			{
				// Breakpoints match by position alone; the first match decides bEnabled.
				if (bp.Position == position)
				{
					bEnabled = bp.IsEnabled;
					return true;
				}
			}

			return false;
		}

		private void OnBreakpointSet(object sender, PELTELOR.ElreVia.Breakpoints.BPEventArgs e)
		{
			// Any breakpoint change may alter the label color, so the editor is repainted.
			Invalidate();
		}

		private void OnBreakpointCleared(object sender, PELTELOR.ElreVia.Breakpoints.BPEventArgs e)
		{
			Invalidate();
		}

		private void OnBreakpointChanged(object sender, PELTELOR.ElreVia.Breakpoints.BPEventArgs e)
		{
			Invalidate();
		}
	}
}
