/*
 * Supplies a status-bar text field that shows the cursor time or mouse position of the trace
 * editor in front, followed by the trace and trigger state. Every property reads the current
 * editor again through TraceBaseCommand.ActiveTrace. The field hides itself when no trace editor
 * is in front, and its text follows whichever trace is shown.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Trace
{
	//-------------------------------------------------------------------------
	//  Class StatusBar
	//-------------------------------------------------------------------------

	[TypeGuid("{E19803AF-AB5F-461e-A1F7-5E29D4214219}")]
	public class CoordinateStatusBar : ITextStatusField
	{
		public int Width
		{
			get { return 400; }
		}

		public ICommand DoubleClickCommand
		{
			get { return null; }
		}

		public Color BackColor
		{
			get { return Color.Transparent; }
		}

		public Color ForeColor
		{
			get { return Color.Black; }
		}

		public bool Visible
		{
			get
			{
				ITraceEditor traceEditor = TraceBaseCommand.ActiveTrace;
				return (traceEditor != null);
			}
		}

		public string Text
		{
			get 
			{
				try
				{
					ITraceEditor traceEditor = TraceBaseCommand.ActiveTrace;
					if (traceEditor == null || traceEditor.MetaObject == null)
						return null;

					System.Text.StringBuilder text = new System.Text.StringBuilder();
					text.Append(traceEditor.GetCursorTimeString());
					// Falls back to the mouse position when the editor returns an empty cursor
					// time string.
					if (text.Length == 0)
						text.Append(traceEditor.MousePositionString);

					bool bTriggerWaiting = traceEditor.IsRunning();
					// The stopped note appears only while the editor is logged in and not running.
					if (!bTriggerWaiting && traceEditor.IsLoggedIn())
					{
						text.Append("  ");
						text.Append(Strings.TraceStopped);
					}

					// A reached trigger takes precedence over the waiting note. For example, a
					// running trace with WaitForTrigger set shows the waiting text only until the
					// state becomes Reached.
					if (traceEditor.Record.Status.tsTriggerState == TriggerState.Reached)
					{
						text.Append("  ");
						text.Append(Strings.TriggerReached);
						text.Append(" ");
						text.Append(traceEditor.GetTriggerStartTime().ToLocalTime());
					}
					else if (bTriggerWaiting && (traceEditor.Record.TriggerFlags & TriggerFlags.WaitForTrigger) != 0)
					{
						text.Append("  ");
						text.Append(Strings.WaitingForTrigger);
					}

					return text.ToString();
				}
				catch
				{
					// Any exception while building the text yields null instead of escaping the
					// getter.
					return null;
				}
			}
		}
	}
}
