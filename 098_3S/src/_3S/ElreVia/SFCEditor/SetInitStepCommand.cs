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
	/// Toggle command that marks the selected step of the focused SFC editor as the initial step.
	/// </summary>
	[TypeGuid("{ACEF1039-3CAA-49e0-B712-7194FD005368}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_sfc_init_step.htm")]
	[AssociatedOnlineHelpTopic("core.SFCEditor.SFC.chm::/Init_step.htm")]
	public class SetInitStepCommand : BaseSFCCommand, IToggleCommand
	{
		#region IToggleCommand Member

		/// <summary>
		/// returns a command description
		/// </summary>
		public string Description
		{
			get
			{
				return Strings.GetString("Command.SetInitStep.Description");
			}
		}

		 /// <summary>
		/// returns the command name
		/// </summary>
		public override string Name
		{
			get
			{
				return Strings.GetString("Command.SetInitStep.Name");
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

				// Unchecked when no SFC editor has focus.
				if (sfcEditor != null)
					return sfcEditor.InitStepChecked();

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
				// Requires the base class condition as well as the editor's own check.
				if (base.Enabled)
				{
					SFCEditor sfcEditor = Common.FocusedSFCEditor;

					if (sfcEditor != null)
						return sfcEditor.SetInitStepEnabled();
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
			// Frame, null and argument count are checked in this order, so a missing frame is
			// reported before bad arguments.
			if (APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(BatchCommand);
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			// Zero arguments is the only accepted count.
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
				
			SFCEditor sfcEditor = Common.FocusedSFCEditor;

			// Silently does nothing when no SFC editor has focus.
			if (sfcEditor != null)
				sfcEditor.SetInitStep();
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
				return Strings.GetIcon("SetInitStep.ico");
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
		/// Batch key for this command; existing scripts depend on it.
		/// </summary>
		static private readonly string[] BATCH_COMMAND = new string[] {"sfc", "setinitstep"};
	}
}
