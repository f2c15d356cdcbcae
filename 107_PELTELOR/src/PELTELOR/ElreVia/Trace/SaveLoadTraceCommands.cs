/*
 * Saves and loads the active trace in two steps. DoCreateBatchArguments shows a file dialog preset
 * from UserOptions.LastTraceFilePath and returns a one-element array holding the chosen path, or
 * an empty string on cancel. DoExecuteBatch reads arguments[0] and does nothing when it is empty.
 * A chosen path is written back to LastTraceFilePath, so the next dialog of either command starts
 * from it, and the wait cursor is shown during the file operation.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using System;
using System.IO;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Trace
{
	//-------------------------------------------------------------------------------------------------
	#region SaveTrace: Saves a trace to a *.trace file

	[PELTELOR.ElreVia.Core.Components.TypeGuid( "{28015CFA-91CB-47ad-9E91-22FAD58BD53B}" )]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_trace_save.htm")]
    [AssociatedOnlineHelpTopic("core.traceeditor.trace.chm::/save_trace.htm")]
	public sealed class SaveTrace : TraceBaseCommand, IStandardCommand
	{
		/// <summary>
		/// The 1 is the argument count, matching the single file name returned by
		/// DoCreateBatchArguments; no icons are given.
		/// </summary>
		public SaveTrace ()
			: base(Strings.SaveTraceMenueName,
					Strings.SaveTraceDescription,
					1,
					null,
					null)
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
				return TraceBaseCommand.ActiveTrace != null;
			}
		}

		protected override string[] DoCreateBatchArguments ()
		{
			string strFileName = "";			
			using (SaveFileDialog dialog = new SaveFileDialog())
			{
				// The three filters give FilterIndex 1 for trace, 2 for txt and 3 for csv. The
				// branches below select the index that matches the last file's extension.
				dialog.Filter = Strings.FileFilterTrace + "|" + Strings.FileFilterTxt + "|" + Strings.FileFilterTraceCSV;
				dialog.Title = Strings.FileSaveTitle;
				dialog.DefaultExt = "trace";
				dialog.CheckFileExists = false;
								
				string strLastFile = UserOptions.LastTraceFilePath;
				
				if (CH.IsSyntacticallyValidPath (strLastFile))
				{
					// If the directory exists, set suggest the file name
					// otherwise use personal documents folder.
					string extension = Path.GetExtension (strLastFile);
					// A .trace path keeps the default filter index 1 and the "trace" default
					// extension, so only the file name is prefilled.
					if (extension == ".trace")
					{
						dialog.FileName = strLastFile;
					}
					else if (extension == ".txt")
					{
						dialog.FileName = strLastFile;
						dialog.DefaultExt = "txt";
						dialog.FilterIndex = 2;
					}
					else if (extension == ".csv")
					{
						dialog.FileName = strLastFile;
						dialog.DefaultExt = "csv";
						dialog.FilterIndex = 3;
					}
					else
					{
						// For any other extension, for example .xml, only the directory is preset
						// and no file name is suggested.
						dialog.InitialDirectory = Path.GetDirectoryName(strLastFile);
					}
				}
				else
				{
					dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				}

				ITraceEditor trace = TraceBaseCommand.ActiveTrace;
				if ( dialog.ShowDialog (trace.Control) == DialogResult.OK )
				{
					strFileName = dialog.FileName;
					// The path is remembered only on OK, so a cancelled dialog leaves
					// LastTraceFilePath unchanged and returns an empty name.
					UserOptions.LastTraceFilePath = strFileName;
				}
			}
			return new string[1] {strFileName};
		}

		protected override void DoExecuteBatch( string[] arguments )
		{
			string strFileName = arguments[0];
			ITraceEditor trace = TraceBaseCommand.ActiveTrace;
			// An empty name, as produced by a cancelled dialog, skips the save entirely.
			if ( trace != null && strFileName != "" )
			{
				try
				{
					// The finally block restores the default cursor even if SaveTrace throws; the
					// exception itself is not caught here.
					trace.Control.Cursor = Cursors.WaitCursor;
					trace.SaveTrace( strFileName );
				}
				finally
				{
					trace.Control.Cursor = Cursors.Default;
				}
			}
		}

		public override string[] BatchCommand 
		{ 
			// this batch command is assigned a string-array with exactly two strings
			get { return new string[2] { "trace", "save" }; }
		}
	}

	#endregion

	//-------------------------------------------------------------------------------------------------
	#region LoadTrace: Loads a trace from a *.trace or a *.csv  file

	[PELTELOR.ElreVia.Core.Components.TypeGuid( "{7169B8A8-AFF7-42f4-A23D-B86DE0BCA6D8}" )]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_trace_load.htm")]
    [AssociatedOnlineHelpTopic("core.traceeditor.trace.chm::/load_trace.htm")]
	public sealed class LoadTrace : TraceBaseCommand, IStandardCommand
	{
		public LoadTrace()
			: base(Strings.LoadTraceMenueName,
					Strings.LoadTraceDescription,
					1,
					null,
					null)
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
				return TraceBaseCommand.ActiveTrace != null;
			}
		}

		protected override string[] DoCreateBatchArguments ()
		{
			string strFileName = "";
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				// Only two filters are offered here, index 1 for trace and index 2 for csv, so the
				// txt format offered when saving cannot be picked for loading.
				dialog.Filter = Strings.FileFilterTrace + "|" + Strings.FileFilterCSV;
				dialog.Title = Strings.FileOpenTitle;
				dialog.DefaultExt = "trace";
				// Opening requires an existing file, unlike the save dialog, which accepts new
				// names.
				dialog.CheckFileExists = true;				
				
				string strLastFile = UserOptions.LastTraceFilePath;

				if ( CH.IsSyntacticallyValidPath (strLastFile) )
				{
					// If the directory exisits, set suggest the file name
					// otherwise use personal documents folder.
					string extension = System.IO.Path.GetExtension (strLastFile);
					// A last path with another extension, such as .txt from a previous save,
					// presets only the directory. A .trace or .csv path prefills the name, and
					// .csv also switches to filter 2.
					if ( extension != ".trace" && extension != ".csv" )
					{
						dialog.InitialDirectory = Path.GetDirectoryName(strLastFile);
					}
					else
					{
						if ( extension == ".csv" )
							dialog.FilterIndex = 2;
						dialog.FileName = strLastFile;
					}
				}
				else
				{
					dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				}

				ITraceEditor trace = TraceBaseCommand.ActiveTrace;
				if ( dialog.ShowDialog (trace.Control) == DialogResult.OK )
				{
					strFileName = dialog.FileName;
					UserOptions.LastTraceFilePath = strFileName;
				}
			}
			return new string[1] {strFileName};
		}

		protected override void DoExecuteBatch( string[] arguments )
		{
			string strFileName = arguments[0];
			ITraceEditor trace = TraceBaseCommand.ActiveTrace;
			if ( trace != null && strFileName != "" )
			{
				try
				{
					trace.Control.Cursor = Cursors.WaitCursor;

					// Loading happens only when GetObjectToModify returns an object; otherwise
					// only the cursor changes.
					if( trace.GetObjectToModify() != null )
					{
						string signalNotFoundNames;
						// On a false result, the file name and the returned signalNotFoundNames
						// fill the TraceLoadFileInvalid_2 format for the error message.
						if(!trace.LoadTrace( strFileName, out signalNotFoundNames ))
						{
							string problemMsg = string.Format( Strings.TraceLoadFileInvalid_2, strFileName, signalNotFoundNames );
							APEnvironment.MessageService.Error( problemMsg, "Strings.TraceLoadFileInvalid_2");
						}
					}
				}
				catch
				{
					// Any exception during the load, including one from GetObjectToModify, becomes
					// this single generic error message instead of propagating.
					APEnvironment.MessageService.Error( Strings.TraceLoadError, "Strings.TraceLoadError" );
				}
				finally
				{
					trace.Control.Cursor = Cursors.Default;
				}
			}
		}

		public override string[] BatchCommand 
		{ 
			// this batch command is assigned a string-array with exactly two strings
			get { return new string[2] { "trace", "load" }; }
		}
	}

	#endregion
}
