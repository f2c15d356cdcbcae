/*
 * Defines the trace editor's menu commands, their category and the base class they share. Each
 * command derives from TraceBaseCommand, which stores the name, description, expected argument
 * count and icons. Its ExecuteBatch checks the argument count before dispatching to the command's
 * DoExecuteBatch. Commands look up their target through the static ActiveTrace property at each
 * call rather than holding an editor, and most base visibility on
 * CH.TraceInFrontOrActiveForContextMenu. ExportSymbolicTraceCfg alone expects one argument: its
 * dialog-driven DoCreateBatchArguments produces the file name that ExecuteBatch later hands to
 * DoExecuteBatch.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Controls.Common;

namespace PELTELOR.ElreVia.Trace
{
	/*===========================================================================
	 * COMMAND CLASSES
	 *===========================================================================*/

	//-------------------------------------------------------------------------
	//  Command StretchTrace
	//-------------------------------------------------------------------------
	[TypeGuid("{14B3A241-26E3-449f-95B7-C23A64508063}"), AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_trace_stretch.htm"), AssociatedOnlineHelpTopic("core.traceeditor.trace.chm::/stretch.htm")]
	public sealed class StretchTrace : TraceBaseCommand, IStandardCommand
	{
		//---------------------------------------------------------------------
		//  Constructor
		//---------------------------------------------------------------------
		public StretchTrace() 
		: base(Strings.StretchTraceName, Strings.StretchTraceDescription, 0, 
			LoadIcon("StretchSmall.ico"), LoadIcon("StretchLarge.ico"))
		{
		}
		//---------------------------------------------------------------------
		//  IsVisible
		//---------------------------------------------------------------------
		public bool IsVisible(bool bContextMenu)
		{
			// Visibility only asks whether a trace editor is the target view; Enabled below adds
			// the data and capability checks.
			return CH.TraceInFrontOrActiveForContextMenu(bContextMenu);
		}
		//---------------------------------------------------------------------
		//  Enabled
		//---------------------------------------------------------------------
		public bool Enabled
		{
			get
			{
				ITraceEditor editor = ActiveTrace;
				// Short-circuit order means HasData and CanStretch are only queried on a non-null
				// editor; with no recorded data the command stays visible but disabled.
				return editor != null && editor.HasData() && editor.CanStretch();
			}
		}
		//---------------------------------------------------------------------
		//  DoExecuteBatch
		//---------------------------------------------------------------------
		protected override void DoExecuteBatch(string[] arguments)
		{
			// ActiveTrace is read again at execution time, so the command acts on whichever trace
			// editor is in front now and does nothing if none is.
			ITraceEditor editor = ActiveTrace;
			if (editor != null)
			{
				editor.Stretch();
			}
		}
	}

	//-------------------------------------------------------------------------
	//  Command CompressTrace
	//-------------------------------------------------------------------------
	[TypeGuid("{83CF72A4-F49B-471d-B729-E5848575A8B3}"), AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_trace_compress.htm"), AssociatedOnlineHelpTopic("core.traceeditor.trace.chm::/compress.htm")]
	public sealed class CompressTrace : TraceBaseCommand, IStandardCommand
	{
		//---------------------------------------------------------------------
		//  Constructor
		//---------------------------------------------------------------------
		public CompressTrace() 
		: base(Strings.CompressTraceName, Strings.CompressTraceDescription, 0, 
			LoadIcon("CompressSmall.ico"), LoadIcon("CompressLarge.ico"))
		{
		}
		//---------------------------------------------------------------------
		//  IsVisible
		//---------------------------------------------------------------------
		public bool IsVisible(bool bContextMenu)
		{
			return CH.TraceInFrontOrActiveForContextMenu(bContextMenu);
		}
		//---------------------------------------------------------------------
		//  Enabled
		//---------------------------------------------------------------------
		public bool Enabled
		{
			get
			{
				ITraceEditor editor = ActiveTrace;
				// Same gate as StretchTrace, with CanCompress as the last condition.
				return editor != null && editor.HasData() && editor.CanCompress();
			}
		}
		//---------------------------------------------------------------------
		//  DoExecuteBatch
		//---------------------------------------------------------------------
		protected override void DoExecuteBatch(string[] arguments)
		{
			ITraceEditor editor = ActiveTrace;
			if (editor != null)
			{
				editor.Compress();
			}
		}
	}

	//-------------------------------------------------------------------------
	//  Command UploadTrace
	//-------------------------------------------------------------------------
	[TypeGuid("{9E374088-6236-44fc-B420-2597CC030BB8}"), AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_trace_upload.htm"), AssociatedOnlineHelpTopic("core.traceeditor.trace.chm::/upload_trace.htm")]
	public sealed class UploadTrace : TraceBaseCommand, IStandardCommand
	{
		//---------------------------------------------------------------------
		//  Constructor
		//---------------------------------------------------------------------
		public UploadTrace() 
		: base(Strings.UploadTraceConfigurationName, Strings.UploadTraceConfigurationDescription, 0, null, null)
		{
		}
		//---------------------------------------------------------------------
		//  IsVisible
		//---------------------------------------------------------------------
		public bool IsVisible(bool bContextMenu)
		{
			ITraceEditor editor = ActiveTrace;
			// Unlike Stretch and Compress, the command is also hidden when the editor has no
			// Manager.
			return editor != null && editor.Manager != null && CH.TraceInFrontOrActiveForContextMenu(bContextMenu);
		}
		//---------------------------------------------------------------------
		//  Enabled
		//---------------------------------------------------------------------
		public bool Enabled
		{
			get
			{
				ITraceEditor editor = ActiveTrace;
				// A device trace is enabled even when not online, since DoExecuteBatch connects it
				// before checking IsOnline; any other trace must already be online.
				return editor != null && 
					editor.Manager != null &&
					(editor.IsDeviceTrace() || editor.IsOnline());
			}
		}
		//---------------------------------------------------------------------
		//  DoExecuteBatch
		//---------------------------------------------------------------------
		protected override void DoExecuteBatch(string[] arguments)
		{
			try
			{
				ITraceEditor editor = ActiveTrace;
				// Device traces take the connect-then-list path; any other editor uploads
				// directly.
				if (editor != null && editor.IsDeviceTrace())
				{
					editor.SharedConnectDeviceTrace();
					// If connecting did not bring the editor online, the dialog is skipped and the
					// command ends without a message.
					if (editor.IsOnline())
					{
						// upload
						using (OnlineListDialog dialog = new OnlineListDialog(editor))
						{
							// Placement and state are restored before showing and stored after
							// closing, keyed by OnlineListDialog.STATE_GUID, so OnlineList below
							// shares the same saved state.
							DialogHelper.RestoreStateWithPosition(dialog, OnlineListDialog.STATE_GUID);
							dialog.ShowDialog(editor.Control);
							DialogHelper.StoreState(dialog, OnlineListDialog.STATE_GUID);
						}
					}
				}
				else if (editor != null)
				{
					editor.UploadTrace();
				}
			}
			catch (Exception ex)
			{
				// An exception from connecting, the dialog or the upload is reported to the user
				// under this identifier instead of propagating.
				APEnvironment.MessageService.Error(ex.Message, "TRACE_UPLOAD_FAILED");
			}
		}
	}

	//-------------------------------------------------------------------------
	//  Command OnlineList
	//-------------------------------------------------------------------------
	[TypeGuid("{29A319FE-0FD4-4858-89F8-DF002919EE6F}"), AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_trace_online_list.htm"), AssociatedOnlineHelpTopic("core.traceeditor.trace.chm::/online_list.htm")]
	public sealed class OnlineList : TraceBaseCommand, IStandardCommand
	{
		//---------------------------------------------------------------------
		//  Constructor
		//---------------------------------------------------------------------
		public OnlineList() 
		: base(Strings.OnlineListName, Strings.OnlineListDescription, 0, null, null)
		{
		}
		//---------------------------------------------------------------------
		//  IsVisible
		//---------------------------------------------------------------------
		public bool IsVisible(bool bContextMenu)
		{
			ITraceEditor editor = ActiveTrace;
			// Same visibility rule as UploadTrace, but Enabled requires IsOnline for every kind of
			// trace.
			return editor != null && editor.Manager != null && CH.TraceInFrontOrActiveForContextMenu(bContextMenu);
		}
		//---------------------------------------------------------------------
		//  Enabled
		//---------------------------------------------------------------------
		public bool Enabled
		{
			get
			{
				ITraceEditor editor = ActiveTrace;
				return editor != null && editor.Manager != null && editor.IsOnline();
			}
		}
		//---------------------------------------------------------------------
		//  DoExecuteBatch
		//---------------------------------------------------------------------
		protected override void DoExecuteBatch(string[] arguments)
		{
			try
			{
				ITraceEditor editor = ActiveTrace;
				if (editor != null)
				{
					// The using block disposes the modal dialog only after its state has been
					// stored.
					using (OnlineListDialog dialog = new OnlineListDialog(editor))
					{
						DialogHelper.RestoreStateWithPosition(dialog, OnlineListDialog.STATE_GUID);
						dialog.ShowDialog(editor.Control);
						DialogHelper.StoreState(dialog, OnlineListDialog.STATE_GUID);
					}
				}
			}
			catch (Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "TRACE_ONLINE_LIST_FAILED");
			}
		}
	}

	//-------------------------------------------------------------------------
	//  Command AddVariable
	//-------------------------------------------------------------------------
	[TypeGuid("{863FF542-AE52-4596-AFF3-3783F9D69685}"), AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_trace_add_variable.htm"), AssociatedOnlineHelpTopic("core.ITraceEditor.Trace.chm::/add_variable.htm")]
	public sealed class AddTraceVariable : TraceBaseCommand, IStandardCommand
	{
		//---------------------------------------------------------------------
		//  Constructor
		//---------------------------------------------------------------------
		public AddTraceVariable() 
		: base(Strings.Cmd_AddVariable_Name, Strings.Cmd_AddVariable_Description, 0, null, null)
		{
		}
		//---------------------------------------------------------------------
		//  IsVisible
		//---------------------------------------------------------------------
		public bool IsVisible(bool bContextMenu)
		{
			return ActiveTrace != null && CH.TraceInFrontOrActiveForContextMenu(bContextMenu);
		}
		//---------------------------------------------------------------------
		//  Enabled
		//---------------------------------------------------------------------
		public bool Enabled		
		{
			get
			{
				ITraceEditor traceEditor = ActiveTrace;
				// The command is disabled for device traces.
				return traceEditor != null && !traceEditor.IsDeviceTrace();
			}
		}
		//---------------------------------------------------------------------
		//  DoExecuteBatch
		//---------------------------------------------------------------------
		protected override void DoExecuteBatch(string[] arguments)
		{
			ActiveTrace.AddVariable();
		}
	}

	//-------------------------------------------------------------------------
	//  Command ExportSymbolicTraceCfg
	//-------------------------------------------------------------------------
	[TypeGuid("{D704ADF2-6117-406E-8841-7C553CB078D9}"), AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_trace_export_symbolic_configuration.htm"), AssociatedOnlineHelpTopic("core.TraceEditor.Trace.chm::/export_symbolic_trace_config.htm")]
	public sealed class ExportSymbolicTraceCfg : TraceBaseCommand, IStandardCommand
	{
		//---------------------------------------------------------------------
		//  Constructor
		//---------------------------------------------------------------------
		public ExportSymbolicTraceCfg() 
		: base(Strings.Cmd_ExportSymbolicTraceCfg_Name, Strings.Cmd_ExportSymbolicTraceCfg_Desc, 1, null, null)
		{
		}

		//---------------------------------------------------------------------
		//  ICommand.IsVisible
		//---------------------------------------------------------------------
		public bool IsVisible(bool bContextMenu)
		{
			return CH.TraceInFrontOrActiveForContextMenu(bContextMenu);
		}

		//---------------------------------------------------------------------
		//  ICommand.Enabled
		//---------------------------------------------------------------------
		public bool Enabled
		{
			get
			{
				ITraceEditor editor = ActiveTrace;
				// Exporting requires at least one signal in the trace record.
				return (editor != null && editor.Record.Signals.Count != 0);
			}
		}
		//---------------------------------------------------------------------
		//  DoCreateBatchArguments
		//---------------------------------------------------------------------
		protected override string[] DoCreateBatchArguments()
		{
			// Produces the single argument ExecuteBatch expects, and CreateBatchArguments asserts
			// that length. An empty file name marks "no export", as when there is no editor or a
			// dialog is cancelled.
			ITraceEditor editor = ActiveTrace;
			if (editor == null)
			{
				return new string[] {""};
			}
			// Using export symbolic trace configuration
			using (ExportSymbolicTraceConfig dialog = new ExportSymbolicTraceConfig())
			{
				// The options dialog comes first; the user is asked for a target file only after
				// confirming it.
				if (dialog.ShowDialog(editor.Control) != DialogResult.OK)
				{
					// export cancelled
					return new string[] {""};
				}
			}
			string fileName = "";
			using (SaveFileDialog dialog = new SaveFileDialog())
			{
				dialog.Filter = Strings.FileFilterTraceConfig;
				dialog.Title = Strings.FileExportSymbolicTraceConfigTitle;
				dialog.DefaultExt = "traceconfig";
				dialog.CheckFileExists = false;
				// The last used path seeds the dialog. A valid .traceconfig path preselects that
				// file, and another valid path only sets the start folder, so C:\x\a.txt opens in
				// C:\x. An invalid or empty path falls back to the user's Personal folder.
				string lastTraceFilePath = UserOptions.LastTraceConfigFilePath;

				if (CH.IsSyntacticallyValidPath(lastTraceFilePath))
				{
					// The extension comparison is case-sensitive, so a path ending in .TraceConfig
					// only sets the initial directory.
					if (System.IO.Path.GetExtension(lastTraceFilePath) == ".traceconfig")
					{
						dialog.FileName = lastTraceFilePath;
					}
					else
					{
						dialog.InitialDirectory = System.IO.Path.GetDirectoryName(lastTraceFilePath);
					}
				}
				else
				{
					dialog.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
				}

				// On cancel, fileName stays empty and the stored last path is left unchanged.
				if (dialog.ShowDialog(editor.Control) == DialogResult.OK)
				{
					fileName = dialog.FileName;
					// Stores the chosen file for the next export, where the seeding logic above
					// reads it back.
					UserOptions.LastTraceConfigFilePath = fileName;
				}
			}
			return new string[] {fileName};
		}
		//---------------------------------------------------------------------
		//  DoExecuteBatch
		//---------------------------------------------------------------------
		protected override void DoExecuteBatch(string[] arguments)
		{
			// arguments only contains the filename
			string fileName = arguments[0];
			ITraceEditor editor = ActiveTrace;
			// ExecuteBatch has already ensured exactly one argument, so arguments[0] exists. An
			// empty name, produced on cancel, leaves nothing to export.
			if (editor != null && fileName != "")
			{
				try
				{
					// The finally block resets the cursor even if the export throws; the exception
					// itself still propagates to the caller.
					editor.Control.Cursor = Cursors.WaitCursor;
					editor.ExportSymbolicTraceConfig(fileName);
				}
				finally
				{
					editor.Control.Cursor = Cursors.Default;
				}
			}
		}

		//---------------------------------------------------------------------
		//  BatchCommand
		//---------------------------------------------------------------------
		public override string[] BatchCommand
		{
			get
			{
				// Batch words that identify this command; ExecuteBatch passes them into its
				// argument-count exceptions.
				return new string[] {"trace", "ExportSymbolicConfig"};
			}
		}
	}

	//-------------------------------------------------------------------------
	//  Command TraceConfiguration
	//-------------------------------------------------------------------------
	[TypeGuid("{AAD586D7-8313-431D-A91C-052E5310B96F}")]
	public sealed class TraceConfiguration : TraceBaseCommand, IStandardCommand
	{
		public TraceConfiguration() 
		: base(Strings.Cmd_Configuration_Name, Strings.Cmd_Configuration_Description, 0, null, null)
		{
		}
		//---------------------------------------------------------------------
		//  ICommand.IsVisible
		//---------------------------------------------------------------------
		public bool IsVisible(bool bContextMenu)
		{
			// Needs a trace editor in front as well as the target-view test; Enabled below checks
			// only for the editor.
			return ActiveTrace != null && CH.TraceInFrontOrActiveForContextMenu(bContextMenu);
		}

		//---------------------------------------------------------------------
		//  ICommand.Enabled
		//---------------------------------------------------------------------
		public bool Enabled
		{
			get
			{
				return ActiveTrace != null;
			}
		}

		//---------------------------------------------------------------------
		//  DoExecuteBatch
		//---------------------------------------------------------------------
		protected override void DoExecuteBatch(string[] arguments)
		{
			ActiveTrace.OpenConfiguration(EditAction.None);
		}

	}

	//-------------------------------------------------------------------------
	//  Command TraceStatistics
	//-------------------------------------------------------------------------
	[TypeGuid("{4B20A9FA-177B-4BC6-BA10-59EF28B9A7CA}"), AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_trace_statistics.htm")]
	public sealed class TraceStatistics : TraceBaseCommand, IStandardCommand
	{
		//---------------------------------------------------------------------
		//  Constructor
		//---------------------------------------------------------------------
		public TraceStatistics() 
		: base(Strings.Cmd_Statistics_Name, Strings.Cmd_Statistics_Description, 0, null, null)
		{
		}
		//---------------------------------------------------------------------
		//  IsVisible
		//---------------------------------------------------------------------
		public bool IsVisible(bool bContextMenu)
		{
			return CH.TraceInFrontOrActiveForContextMenu(bContextMenu);
		}
		//---------------------------------------------------------------------
		//  Enabled
		//---------------------------------------------------------------------
		public bool Enabled
		{
			get
			{
				ITraceEditor editor = ActiveTrace;
				// Statistics need recorded data but no particular online or device state.
				return editor != null && editor.HasData();
			}
		}
		//---------------------------------------------------------------------
		//  DoExecuteBatch
		//---------------------------------------------------------------------
		protected override void DoExecuteBatch(string[] arguments)
		{
			  ActiveTrace.Statistics();
		}
	}

	/*===========================================================================
	 * COMMAND CATEGORY
	 *===========================================================================*/

	[TypeGuid("{935C8124-71B3-4956-AC90-0A9B2624DCB6}")]
	public class TraceCommandCategory : ICommandCategory
	{
		//---------------------------------------------------------------------
		//  ICommandCategory members
		//---------------------------------------------------------------------
		public static System.Guid TypeGuid
		{
	        // Reads the Guid from this class's own TypeGuid attribute, so the category id follows
	        // that attribute; TraceBaseCommand.Category returns this value for every command.
	        get {return TypeGuidAttribute.FromType(typeof(TraceCommandCategory)).Guid;}
		}

		//---------------------------------------------------------------------
		//  ICategory members
		//---------------------------------------------------------------------
		public string Description
		{
			get {return Strings.Trace;}
		}

		public string Text
		{
			get {return Strings.TraceMenu;}
		}
	}

	/*===========================================================================
	 * BASE COMMAND CLASS
	 *===========================================================================*/

	public abstract class TraceBaseCommand
	{
		private string		m_stName;
		private string		m_stDesc;
		/// <summary>
		/// Exact number of batch arguments the command accepts. ExecuteBatch rejects both fewer and
		/// more, and CreateBatchArguments asserts its result against it.
		/// </summary>
		private int			m_nArgs;
		/// <summary>
		/// Either icon may be null, as for the commands constructed with null icons.
		/// </summary>
		private System.Drawing.Icon	m_icoSmall;
		private System.Drawing.Icon	m_icoLarge;

		//---------------------------------------------------------------------
		//  Abstract members
		//---------------------------------------------------------------------
		protected abstract void DoExecuteBatch(string[] arguments);

		//---------------------------------------------------------------------
		//  Constructor
		//---------------------------------------------------------------------
		public TraceBaseCommand(string stName, string stDesc, int nArgs, System.Drawing.Icon icoSmall, System.Drawing.Icon icoLarge)
		{
			m_stName	= stName;
			m_stDesc	= stDesc;
			m_nArgs		= nArgs;
			m_icoSmall	= icoSmall;
			m_icoLarge	= icoLarge;	
		}

		//---------------------------------------------------------------------
		//  ICategoryMember members
		//---------------------------------------------------------------------
		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{				   
		}

		//---------------------------------------------------------------------
		//  ICommand members
		//---------------------------------------------------------------------
		public System.Guid Category
		{
			get {return TraceCommandCategory.TypeGuid;}
		}

		public string Name
		{
			get	{return m_stName;}
		}

		public string Description
		{
			get {return m_stDesc;}
		}

		public string ToolTipText
		{
			get {return m_stDesc;}
		}

		public virtual System.Drawing.Icon SmallIcon
		{
			get {return m_icoSmall;}
		}

		public virtual System.Drawing.Icon LargeIcon
		{
			get {return m_icoLarge;}
		}

		/// <summary>
		/// An empty word list by default; ExportSymbolicTraceCfg overrides it with its own batch
		/// words.
		/// </summary>
		public virtual string[] BatchCommand
		{
			get {return new string[0];}
		}
		
		/// <summary>
		/// Validates before dispatch. For example, with m_nArgs of 1, an empty array throws
		/// BatchTooFewArgumentsException and two entries throw BatchTooManyArgumentsException, each
		/// carrying BatchCommand and both counts. A null array throws ArgumentNullException.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new System.ArgumentNullException("arguments");
			if (arguments.Length < m_nArgs)
				throw new BatchTooFewArgumentsException(this.BatchCommand, arguments.Length, m_nArgs); 
			if (arguments.Length > m_nArgs)
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, m_nArgs); 
			// Without a frame the call returns silently after the argument checks, and the
			// subclass code does not run.
			if (APEnvironment.Engine.Frame != null)
				DoExecuteBatch(arguments);
		}

		/// <summary>
		/// Asks the subclass for arguments and asserts through Trace.Assert that a non-null result
		/// has exactly m_nArgs entries; a null result passes through unchecked.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			string[] stArguments = DoCreateBatchArguments();
			System.Diagnostics.Trace.Assert(stArguments == null || stArguments.Length == m_nArgs);
			return stArguments; 
		}

		/// <summary>
		/// The default for commands that take no arguments: an empty array, matching m_nArgs of 0.
		/// </summary>
		protected virtual string[] DoCreateBatchArguments()
		{
			return new string[0];
		}

		//---------------------------------------------------------------------
		//  Static members
		//---------------------------------------------------------------------
		public static System.Drawing.Icon LoadIcon(string stIconName)
		{
			string stPrefix = "_3S.ElreVia.Trace.Resources.";
			// Icon names are resolved as embedded resources under this namespace prefix, so
			// "StretchSmall.ico" becomes "_3S.ElreVia.Trace.Resources.StretchSmall.ico".
			return APEnvironment.Engine.ResourceManager.GetIcon(typeof(TraceBaseCommand), stPrefix + stIconName);
		}

		/// <summary>
		/// Shared by the commands and the status-bar field. It gives the frame's editor view in
		/// front, or null when there is no frame or that view is not a trace editor. It uses
		/// EditorViewInFront even where the context-menu visibility test looks at ActiveView.
		/// </summary>
		public static ITraceEditor ActiveTrace
		{
			get 
			{
				PELTELOR.ElreVia.Core.Views.IFrame frame = APEnvironment.Engine.Frame;
				return frame == null ? null : frame.EditorViewInFront as ITraceEditor;
			}
		}
	}
}
