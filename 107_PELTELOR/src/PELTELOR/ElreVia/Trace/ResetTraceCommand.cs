/*
 * Defines six commands that act on the active trace editor obtained from
 * TraceBaseCommand.ActiveTrace: reset trigger, start, stop, download, reset view and auto fit.
 * Each Enabled property gates the command on editor state such as online, logged in, running,
 * trigger state or data. DoExecuteBatch rechecks only for null, plus the running flag for start
 * and stop, then forwards to a single ITraceEditor method. Every constructor passes 0 as the
 * argument count to the base class.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Trace
{
	//-------------------------------------------------------------------------------------------------
	#region ResetTrigger: Command, das den Trigger reseted

	[TypeGuid("{F8DD345D-8324-432d-9243-5E4506BD20D2}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_trace_reset_trigger.htm")]
    [AssociatedOnlineHelpTopic("core.ITraceEditor.Trace.chm::/reset_trigger.htm")]
	public sealed class ResetTrigger : TraceBaseCommand, IStandardCommand
	{
		public ResetTrigger()
			: base(Strings.ResetTrigger,
					Strings.ResetTrigger,
					0,
					LoadIcon("ResetTraceSmall.ico"),
					LoadIcon("ResetTraceSmall.ico"))
		{
		}

		public bool Enabled
		{
			get
			{
				// Enabled only for an online trace whose trigger state is Full. StartTrace and
				// StopTrace require the trigger state not to be Full, so reset and start/stop are
				// never enabled at the same time.
				ITraceEditor trace = TraceBaseCommand.ActiveTrace;
				return trace != null
					&& trace.IsOnline()
					&& trace.Record.Status.tsTriggerState == TriggerState.Full;
			}
		}

		public bool IsVisible( bool bContextMenu )
		{
			return CH.TraceInFrontOrActiveForContextMenu(bContextMenu);
		}

		protected override void DoExecuteBatch( string[] arguments )
		{
			ITraceEditor trace = TraceBaseCommand.ActiveTrace;
			if ( trace != null )
				trace.ResetTrace();
		}
	}

	#endregion


	//-------------------------------------------------------------------------------------------------
	#region StartTrace: startet eine track

	[TypeGuid( "{32F81DC9-4D2D-4059-AA2F-FA56E4A0E3AB}" )]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_trace_start.htm")]
    [AssociatedOnlineHelpTopic("core.ITraceEditor.Trace.chm::/start_stop_trace.htm")]
	public sealed class StartTrace : TraceBaseCommand, IStandardCommand
	{
		public StartTrace ()
			: base(Strings.Cmd_StartTrace,
					Strings.Cmd_StartTrace,
					0,
					LoadIcon("StartStopSmall.ico"),
					LoadIcon("StartStopSmall.ico"))
		{
		}
		
		public bool Enabled
		{
			get
			{
				// Start is offered only when the trace is logged in, not running and its trigger
				// is not Full. StopTrace uses the same test with the running condition inverted,
				// so for a logged-in trace whose trigger is not Full exactly one of the two is
				// enabled.
				ITraceEditor currTrace = TraceBaseCommand.ActiveTrace;
				return currTrace != null
					&& currTrace.IsLoggedIn()
					&& !currTrace.IsRunning( )
					&& (currTrace.Record.Status.tsTriggerState != TriggerState.Full);
			}
		}

		public bool IsVisible( bool bContextMenu )
		{
			return CH.TraceInFrontOrActiveForContextMenu( bContextMenu );
		}

		protected override void DoExecuteBatch(string[] arguments)
		{
			ITraceEditor currTrace = TraceBaseCommand.ActiveTrace;
			if (currTrace == null)
				return;

			// The running check turns a repeated start into a no-op instead of a second Start
			// call.
			if (!currTrace.IsRunning())
				currTrace.Start();
		}
	}

	#endregion

	//-------------------------------------------------------------------------------------------------
	#region StopTrace: stoppt einen track

	[TypeGuid( "{33E0E114-0372-4AE2-B97F-2049C5F7B9E6}" )]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_trace_stop.htm")]
    [AssociatedOnlineHelpTopic("core.ITraceEditor.Trace.chm::/start_stop_trace.htm")]
	public sealed class StopTrace : TraceBaseCommand, IStandardCommand
	{
		public StopTrace ()
			: base(Strings.Cmd_StopTrace,
					Strings.Cmd_StopTrace,
					0,
					LoadIcon("PauseSmall.ico"),
					LoadIcon("PauseSmall.ico"))
		{
		}
		
		public bool Enabled
		{
			get
			{
				ITraceEditor currTrace = TraceBaseCommand.ActiveTrace;
				return currTrace != null
					&& currTrace.IsLoggedIn()
					&& currTrace.IsRunning( )
					&& (currTrace.Record.Status.tsTriggerState != TriggerState.Full);
			}
		}

		public bool IsVisible( bool bContextMenu )
		{
			return CH.TraceInFrontOrActiveForContextMenu( bContextMenu );
		}

		protected override void DoExecuteBatch(string[] arguments)
		{
			ITraceEditor currTrace = TraceBaseCommand.ActiveTrace;
			if (currTrace == null)
				return;

			// Mirrors StartTrace: Stop is called only while the trace is running, so stopping a
			// halted trace does nothing.
			if (currTrace.IsRunning())
				currTrace.Stop();
		}
	}

	#endregion

	//-------------------------------------------------------------------------------------------------
	#region DownloadTrace: Laedt einen Track runter

	[TypeGuid("{1781907e-cf91-424e-a5b3-8a5b34a10194}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_trace_download.htm")]
    [AssociatedOnlineHelpTopic("core.traceeditor.trace.chm::/download.htm")]
	public sealed class DownloadTrace : TraceBaseCommand, IStandardCommand
	{
		public DownloadTrace()
			: base(Strings.DownloadTraceName,
					Strings.DownloadTraceDescription,
					0,
					LoadIcon("DownloadTraceSmall.ico"),
					LoadIcon("DownloadTraceLarge.ico"))
		{
		}

		public bool IsVisible( bool bContextMenu )
		{
			return CH.TraceInFrontOrActiveForContextMenu( bContextMenu );
		}
		public bool Enabled
		{
			get
			{
				// Unlike the sibling commands, this reads the trace from the frame's editor view
				// in front. It is enabled only for a non-device trace that is online and has at
				// least one signal, so an online trace with 0 signals stays disabled.
				ITraceEditor trace = APEnvironment.Engine.Frame.EditorViewInFront as ITraceEditor;
				return trace != null
					&& !trace.IsDeviceTrace()
					&& trace.IsOnline()
					&& trace.Record.Signals.Count != 0;
			}
		}

		protected override void DoExecuteBatch( string[] arguments )
		{
			ITraceEditor trace = TraceBaseCommand.ActiveTrace;
			if ( trace != null )
				trace.DownloadTrace();
		}
	}

	#endregion


	//-------------------------------------------------------------------------------------------------
	#region ResetView: Resettet die in einem Trace durchgefuehrten Skalierung und Verschiebung des sichtbaren Ausschnitts

	[TypeGuid( "{296FD49A-40DA-42d6-8A78-E37A440C4CC2}" )]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_trace_reset_view.htm")]
    [AssociatedOnlineHelpTopic("core.ITraceEditor.Trace.chm::/reset_view.htm")]
	public sealed class ResetView: TraceBaseCommand, IStandardCommand
	{
		public ResetView()
			: base(Strings.ResetScrollAndZoom,
					Strings.ResetScrollAndZoomDescription,
					0,
					LoadIcon("EditUndo.ico"),
					LoadIcon("EditUndo.ico"))
		{
		}

		public bool Enabled
		{
			get
			{
				ITraceEditor trace = TraceBaseCommand.ActiveTrace;
				// Enabled only while the view settings no longer equal the configured ones, for
				// example after scrolling or zooming.
				return trace != null && !trace.ViewSettingsEqualToConfig();
			}
		}

		public bool IsVisible( bool bContextMenu )
		{
			return CH.TraceInFrontOrActiveForContextMenu( bContextMenu );
		}

		protected override void DoExecuteBatch( string[] arguments )
		{
			ITraceEditor trace = TraceBaseCommand.ActiveTrace;
			if ( trace != null )
				trace.ResetViewSettings();
		}
	}

	#endregion

	//-------------------------------------------------------------------------------------------------
	#region AutoFit: Skaliert alle Kanaele der Trace so, dass der Mini- und Maximalwert der einzelnen Kanaele auf
	//		den Plotter-Bereich gemappt wird.

	[TypeGuid( "{ABAAA310-DA09-42b9-8CD7-5581D0E31C5F}" )]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_trace_auto_fit.htm")]
    [AssociatedOnlineHelpTopic("core.ITraceEditor.Trace.chm::/autofit.htm")]
	public sealed class AutoFit: TraceBaseCommand, IStandardCommand
	{
		public AutoFit()
			: base(Strings.Cmd_AutoFit_Name,
					Strings.Cmd_AutoFit_Description,
					0,
					LoadIcon("AutoFitSmall.ico"),
					LoadIcon("AutoFitLarge.ico"))
		{
		}

		public bool IsVisible( bool bContextMenu )
		{
			// Unlike the sibling commands, visibility itself also requires an active trace, so
			// AutoFit is hidden rather than only disabled when there is none.
			return TraceBaseCommand.ActiveTrace != null 
				&& CH.TraceInFrontOrActiveForContextMenu(bContextMenu);
		}

		public bool Enabled
		{
			get
			{
				// Both HasData and CanAutoFit must hold, so a trace without data stays disabled
				// even if it could otherwise be fitted.
				ITraceEditor trace = TraceBaseCommand.ActiveTrace;
				return trace != null
					&& trace.HasData()
					&& trace.CanAutoFit;
			}
		}

		protected override void DoExecuteBatch( string[] arguments )
		{
			ITraceEditor trace = TraceBaseCommand.ActiveTrace;
			if ( trace != null )
				trace.AutoFit();
		}
	}
	#endregion
}
