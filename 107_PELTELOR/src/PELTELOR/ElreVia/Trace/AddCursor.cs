/*
 * Toggles the vertical cursors of the active trace editor. Each run adds one cursor until two
 * exist, and the next run calls RemoveFCursors. The command is always enabled, and its visibility
 * is delegated to CH.TraceInFrontOrActiveForContextMenu.
 */
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.Trace
{
	//-------------------------------------------------------------------------------------------------
	#region AddCursor: Blendet einen Schnittpunkt mit einem vertikalen Cursor ein

	[PELTELOR.ElreVia.Core.Components.TypeGuid( "{F9EB11A8-6AFB-4b0c-B1DF-163281879CD7}" )]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_trace_cursor.htm")]
    [AssociatedOnlineHelpTopic("core.traceeditor.trace.chm::/cursor.htm")]
	public sealed class AddCursor: TraceBaseCommand, IStandardCommand
	{
		public AddCursor()
			: base(Strings.FindValueByMouse,
					Strings.FindValueByMouse,
					0,
					LoadIcon("MouseSmall.ico"),
					LoadIcon("MouseLarge.ico"))
		{
		}

		public bool Enabled
		{
			get
			{
				return true;
			}
		}

		public bool IsVisible( bool bContextMenu )
		{
			return CH.TraceInFrontOrActiveForContextMenu( bContextMenu );
		}

		protected override void DoExecuteBatch( string[] arguments )
		{
			ITraceEditor trace = TraceBaseCommand.ActiveTrace;
			if ( trace == null ) return;

			// With 0 cursors a run adds the first and with 1 it adds the second. With 2 or more it
			// calls RemoveFCursors instead, so the third run from an empty trace removes rather
			// than adds.
			if ( trace.GetNumFCursors() < 2 )
				trace.AddFCursor();
			else
				trace.RemoveFCursors();
		}
	}

	#endregion
}
