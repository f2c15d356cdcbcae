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
	/// Toggle command for the alternative branch mode of the focused SFC editor; the editor calls
	/// share the flag false with SetBranchMode below, so both must change together.
	/// </summary>
	[TypeGuid("{DB8A975D-3AA8-432c-92F8-069D3395A48B}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_sfc_alternative.htm")]
	[AssociatedOnlineHelpTopic("core.SFCEditor.SFC.chm::/Alternative.htm")]
	public class ToggleAlternativeCommand : BaseSFCCommand, IToggleCommand
	{
		#region IToggleCommand Member
		/// <summary>
		/// returns a command description
		/// </summary>
		public string Description
		{
			get
			{
				return Strings.GetString("Command.ToggleAlternative.Description");
			}
		}

		 /// <summary>
		/// returns the command name
		/// </summary>
		public override string Name
		{
			get
			{
				return Strings.GetString("Command.ToggleAlternative.Name");
			}
		}

		/// <summary>
		/// returns if the command can be checked (i.e. show radio button symbol instead of checkbox symbol)
		/// </summary>
		public bool RadioCheck
		{
			get { return false; }
		}

		/// <summary>
		/// returns TRUE if the the selected Object in the active SFC-Editor is checked; otherwise FALSE
		/// </summary>
		public bool Checked
		{
			get
			{
				SFCEditor sfcEditor = Common.FocusedSFCEditor;

				// With no focused SFC editor the menu shows the command unchecked instead of
				// failing.
				if (sfcEditor != null)
					return sfcEditor.BranchModeChecked(false);

				return false;
			}
		}

		/// <summary>
		/// returns TRUE if the the selected Object in the active SFC-Editor is enabled; otherwise FALSE
		/// </summary>
		public override bool Enabled
		{
			get
			{
				// The base class condition is checked first, so the editor is only asked when the
				// base class allows the command.
				if (base.Enabled)
				{
					SFCEditor sfcEditor = Common.FocusedSFCEditor;

					if (sfcEditor != null)
						return sfcEditor.BranchModeEnabled();
				}

				return false;
			}	
		}
		#endregion
		
		#region IBatchCommand Member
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
			// Batch execution needs a frame; without one this throws BatchInteractiveException
			// instead of acting on no editor.
			if (APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(BatchCommand);
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			// The command takes no arguments; any argument count above zero is rejected with the
			// count reported.
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
				
			SFCEditor sfcEditor = Common.FocusedSFCEditor;

			// With no focused SFC editor the batch call does nothing and raises no error.
			if (sfcEditor != null)
				sfcEditor.SetBranchMode(false);
		}
		#endregion
		//-----------------------------------------------------------------------------------------//
		/// <summary>
		/// Gets the small icon.
		/// </summary>
		public override Icon SmallIcon 
		{
			get
			{
				return Strings.GetIcon("ToggleAlternative.ico");
			}
		}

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

		/// <summary>
		/// Batch key used to look up this command; changing it breaks existing batch scripts.
		/// </summary>
		static private readonly string[] BATCH_COMMAND = new string[] {"sfc", "alternative"};
	}
}
