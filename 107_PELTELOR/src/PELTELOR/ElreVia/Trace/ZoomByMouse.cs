/*
 * Switches the active trace editor's plotter between zoom and scroll interaction. It is a
 * radio-style toggle command whose checked state reflects whether the current mode is Zoom.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.Trace
{
	[TypeGuid ("{F0762521-CC64-46a7-8AF0-1BADAE2AC571}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_trace_mouse_zooming.htm")]
    [AssociatedOnlineHelpTopic("core.traceeditor.trace.chm::/mouse_zooming.htm")]
	public sealed class ZoomByMouse : TraceBaseCommand, IToggleCommand
	{
		public ZoomByMouse ()
			: base(Strings.ZoomByMouse,
					Strings.ZoomByMouse,
					0,
					LoadIcon("ZoomByMouseSmall.ico"),
					LoadIcon("ZoomByMouseLarge.ico"))
		{
		}

		public bool RadioCheck
		{
			get
			{
				return true;
			}
		}

		public bool Checked
		{
			get
			{
				ITraceEditor trace = TraceBaseCommand.ActiveTrace;
				// Checked is false when no trace is active, consistent with Enabled, which also
				// requires one.
				return trace != null && trace.InteractionMode == Plotter.EMode.Zoom;
			}
		}

		public bool Enabled
		{
			get
			{
				return TraceBaseCommand.ActiveTrace != null;
			}
		}

		public bool IsVisible( bool bContextMenu )
		{
			return CH.TraceInFrontOrActiveForContextMenu( bContextMenu );
		}

		protected override void DoExecuteBatch(string[] arguments)
		{
			ITraceEditor trace = TraceBaseCommand.ActiveTrace;
			if (trace == null)
				return;

			// Zoom switches back to Scroll, while any other mode, not only Scroll, switches to
			// Zoom. Two runs starting from some third mode therefore end in Scroll.
			if (trace.InteractionMode == Plotter.EMode.Zoom)
				trace.InteractionMode = Plotter.EMode.Scroll;
			else
				trace.InteractionMode = Plotter.EMode.Zoom;
		}
	}
}
