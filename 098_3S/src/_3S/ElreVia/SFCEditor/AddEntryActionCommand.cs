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
	/// Adds an entry action; the exit command uses the same editor calls with true instead of
	/// false.
	/// </summary>
	[TypeGuid("{376046E4-F3B0-4824-AA09-0359E558C665}")]
    [SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
    public class AddEntryActionCommand : BaseSFCCommand, IStandardCommand
	{
		#region IStandardCommand Member
		/// <summary>
		/// returns a command description
		/// </summary>
		public string Description
		{
			get
			{
				return Strings.GetString("Command.AddEntryAction.Description");
			}
		}

		 /// <summary>
		/// returns the command name
		/// </summary>
		public override string Name
		{
			get
			{
				return Strings.GetString("Command.AddEntryAction.Name");
			}
		}

		/// <summary>
		/// returns TRUE if the the selected Object in the active SFC-Editor is enabled; otherwise FALSE
		/// </summary>
		public override bool Enabled
		{
			get
			{
				if (base.Enabled)
				{
					SFCEditor sfcEditor = Common.FocusedSFCEditor;

					// The false argument selects the entry action and must match the call in
					// ExecuteBatch.
					if (sfcEditor != null)
						return sfcEditor.AddEntryExitActionEnabled(false);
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
			// Throws without a frame, on null arguments, or on any argument; otherwise acts only
			// when an editor has focus.
			if (APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(BatchCommand);
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
				
			SFCEditor sfcEditor = Common.FocusedSFCEditor;

			if (sfcEditor != null)
				sfcEditor.AddEntryExitAction(false);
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
				return Strings.GetIcon("AddEntryAction.ico");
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
		static private readonly string[] BATCH_COMMAND = new string[] {"sfc", "addentryaction"};
	}
}
