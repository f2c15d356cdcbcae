using System;
using System.Text;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.SFCObject;


namespace PELTELOR.ElreVia.SFCEditor
{
	/// <summary>
	/// Pastes after the selection; Paste(true) selects this after-variant.
	/// </summary>
	[TypeGuid("{88C0076A-6560-476C-9CBA-078604D44473}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_sfc_paste_after.htm")]
	[AssociatedOnlineHelpTopic("core.SFCEditor.SFC.chm::/Paste_after.htm")]
	public class PasteAfterCommand : BaseSFCCommand, IStandardCommand
	{
		#region IStandardCommand Member

		/// <summary>
		/// returns the name of the command
		/// </summary>
		public override string Name
		{
			get
			{
				return Strings.GetString("Command.PasteAfter.Name");
			}
		}

		/// <summary>
		/// returns the command description
		/// </summary>
		public string Description
		{
			get
			{
				return Strings.GetString("Command.PasteAfter.Description");
			}
		}
		#endregion

		#region IBatchCommand Member

		/// <summary>
		/// Gets the unique identifier for the batch command.
		/// </summary>
		public string[] BatchCommand 
		{ 
			get
			{
				return BATCH_COMMAND;
			}
		}
		/// <summary>
		/// Executes the command.
		/// Is triggered if the command was entered in batch mode.
		/// </summary>
		/// <param name="arguments"> array of the arguments the command may interpret </param>
		/// <exception cref="ArgumentNullException"/>
		/// <exception cref="BatchTooManyArgumentsException">Thrown in case of too many arguments in the batch statement</exception>
		/// <exception cref="BatchInteractiveException">Thrown in case of a non-batch execution in interactive mode</exception>
		public void ExecuteBatch(string[] arguments)
		{
			// Argument checks match the other SFC commands: frame first, then null, then a zero
			// argument count.
			if (APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(BatchCommand);
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
			
			SFCEditor sfcEditor = Common.FocusedSFCEditor;

			// Does nothing if no SFC editor has focus.
			if (sfcEditor != null)
				sfcEditor.Paste(true);
		}

		#endregion

		/// <summary>
		/// returns TRUE if the the selected Object in the active SFC-Editor is enabled; otherwise FALSE
		/// </summary>
		public override bool Enabled
		{
			get
			{
				// Unlike the other commands, base.Enabled is not consulted; only the focused
				// editor's CanPasteAfter decides.
				SFCEditor se = Common.FocusedSFCEditor;

				return (se != null && se.CanPasteAfter);
			}
		}

		/// <summary>
		/// Gets the small icon.
		/// </summary>
		public override Icon SmallIcon
		{
			get
			{
				return Strings.GetIcon("EditPasteAfter.ico");
			}
		}

		/// <summary>
		/// Batch key for this command; existing scripts depend on it.
		/// </summary>
		static private readonly string[] BATCH_COMMAND = new string[] { "sfc", "pasteafter" };
	}

	#region DuplicationSetCommand
	/// <summary>
	/// Command to indicate the selected object(s) in parallel branches be the same.
	/// </summary>
	[TypeGuid("{1E3E7143-9A10-4082-88FC-3BFD4FF4491A}")]
	public class DuplicationSetCommand : BaseSFCCommand, IStandardCommand
	{
		#region IBatchCommand Member

		/// <summary>
		/// Gets the unique identifier for the batch command.
		/// </summary>
		public string[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}

		#endregion

		#region IStandardCommand Member

		/// <summary>
		/// Returns the name of the DuplicationSetCommand.
		/// </summary>
		public override string Name
		{
			get
			{
				return Strings.GetString("Command.DuplicationSet.Name");
			}
		}

		/// <summary>
		/// Returns the description of the DuplicationSetCommand.
		/// </summary>
		public string Description
		{
			get
			{
				return Strings.GetString("Command.DuplicationSet.Description");
			}
		}
		#endregion


		#region IBatchCommand Member
		/// <summary>
		/// Executes the command.
		/// Is triggered if the command was entered in batch mode.
		/// </summary>
		/// <param name="arguments"> array of the arguments the command may interpret </param>
		public void ExecuteBatch(string[] arguments)
		{
			SFCEditor se = Common.FocusedSFCEditor;

			// Runs only when an editor has focus, its InstancePath is null, and the user answers
			// Yes; the default answer is No. The key "SetDuplication" identifies this prompt to
			// the message service. No argument checks are made here.
			if (se != null && se.OnlineState.InstancePath == null && ((IMessageServiceWithKeys)APEnvironment.MessageService).Prompt(Strings.GetString("Message.AskSetDuplication"),
				PromptChoice.YesNo,
				PromptResult.No, "SetDuplication") == PromptResult.Yes)
				se.ChangeObjectDuplicationMode(true);
		}
		#endregion
		//-----------------------------------------------------------------------------------------//

		/// <summary>
		/// Returns true if the command is visible.
		/// </summary>
		public override bool IsVisible(bool bContextMenu)
		{
			// Never shown in the context menu; in other menus it is shown only while enabled.
			return Enabled && !(bContextMenu);
		}

		/// <summary>
		/// Returns true if the command is enabled.
		/// </summary>
		public override bool Enabled
		{
			get
			{
				SFCEditor se = Common.FocusedSFCEditor;

				// Enabled only when an editor has focus and its InstancePath is null; this repeats
				// the first two conditions of ExecuteBatch.
				if (se != null && se.OnlineState.InstancePath == null)
					return true;

				return false;
			}
		}

		/// <summary>
		/// Batch key for this command; existing scripts depend on it.
		/// </summary>
		static private readonly string[] BATCH_COMMAND = new string[] { "sfc", "setduplicate" };
	}
	#endregion

	#region DuplicationRemoveCommand
	/// <summary>
	/// Command to abolish the selected object(s) in parallel branches be the same.
	/// </summary>
	[TypeGuid("{2A53EE11-E83B-4E1F-A402-A87F5AE7ACAB}")]
	public class DuplicationRemoveCommand : BaseSFCCommand, IStandardCommand
	{
		#region IBatchCommand Member

		/// <summary>
		/// Gets the unique identifier for the batch command.
		/// </summary>
		public string[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}

		#endregion

		#region IStandardCommand Member

		/// <summary>
		/// Returns the name of the DuplicationRemoveCommand.
		/// </summary>
		public override string Name
		{
			get
			{
				return Strings.GetString("Command.DuplicationRemove.Name");
			}
		}

		/// <summary>
		/// Returns the description of the DuplicationRemoveCommand.
		/// </summary>
		public string Description
		{
			get
			{
				return Strings.GetString("Command.DuplicationRemove.Description");
			}
		}
		#endregion


		#region IBatchCommand Member
		/// <summary>
		/// Executes the command.
		/// Is triggered if the command was entered in batch mode.
		/// </summary>
		/// <param name="arguments"> array of the arguments the command may interpret </param>
		public void ExecuteBatch(string[] arguments)
		{
			SFCEditor se = Common.FocusedSFCEditor;

			// Same conditions as setting duplication, with its own prompt key; passing false
			// removes the mark.
			if (se != null && se.OnlineState.InstancePath == null && ((IMessageServiceWithKeys)APEnvironment.MessageService).Prompt(Strings.GetString("Message.AskRemoveDuplication"),
				PromptChoice.YesNo,
				PromptResult.No, "RemoveDuplication") == PromptResult.Yes)
				se.ChangeObjectDuplicationMode(false);
		}
		#endregion
		//-----------------------------------------------------------------------------------------//

		/// <summary>
		/// Returns true if the command is visible.
		/// </summary>
		public override bool IsVisible(bool bContextMenu)
		{
			// Never shown in the context menu.
			return Enabled && !(bContextMenu);
		}

		/// <summary>
		/// Returns true if the command is enabled.
		/// </summary>
		public override bool Enabled
		{
			get
			{
				SFCEditor se = Common.FocusedSFCEditor;

				if (se != null && se.OnlineState.InstancePath == null)
					return true;

				return false;
			}
		}

		/// <summary>
		/// Batch key for this command; existing scripts depend on it.
		/// </summary>
		static private readonly string[] BATCH_COMMAND = new string[] { "sfc", "duplicationremove" };
	}
	#endregion
}
