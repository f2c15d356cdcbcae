using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.FileCommands
{
	/// <summary>
	/// Implementation of the FileExit Command.
	/// </summary>
	[TypeGuid("{CAA0EF1F-6563-49ae-B0E0-80095FB233EF}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_exit.htm")]
	[AssociatedOnlineHelpTopic("core.FileCommands.File.chm::/Exit.htm")]
	public class FileExitCommand : IStandardCommand
	{
		/// <summary>
		/// Batch form is "file exit", with no further arguments.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = { "file", "exit" };

		/// <summary>
		/// Called when associated component/plugin is being added to the UI.
		/// </summary>
		public void AddedToUI()
		{
		}

		/// <summary>
		/// Called when associated component/plugin is being removed from the UI.
		/// </summary>
		public void RemovedFromUI()
		{
		}

		/// <summary>
		/// Gets the batch command.
		/// </summary>
		public string[] BatchCommand { get { return BATCH_COMMAND; } }

		/// <summary>
		/// Gets the command category.
		/// </summary>
		public Guid Category{ get { return FileCommandCategory.Guid; } }

		/// <summary>
		/// Gets the command description.
		/// </summary>
		public string Description { get { return Properties.Resources.FileExitDescription; } }

		/// <summary>
		/// Gets a value indicating whether the command is currently enabled.
		/// </summary>
		public bool Enabled{ get { return true; } }

		/// <summary>
		/// Executes this command without user interface.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new System.ArgumentNullException("arguments");
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(
					this.BatchCommand, arguments.Length, 0);

         // With a frame, closing the main form lets the usual close handling run; without one, as
         // when running headless, the process exits with code 0.
         if(APEnvironment.Engine.Frame != null)
				APEnvironment.FrameForm.Close();
			else
				Environment.Exit(0);
		}

		/// <summary>
		/// Gets a large icon (32x32 pixel) for this command.
		/// </summary>
		public System.Drawing.Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		/// <summary>
		/// Gets the name of this command.
		/// </summary>
		public string Name{ get { return Properties.Resources.FileExitName; } }

		/// <summary>
		/// Gets a small icon (16x16 pixel) for this command.
		/// </summary>
		public System.Drawing.Icon SmallIcon
		{
			get
			{
				// There is no icon for this command
				return null;
			}
		}

		/// <summary>
		/// Gets the tool tip text of this command.
		/// </summary>
		public string ToolTipText { get { return Name; } }

		public bool IsVisible(bool bContextMenu)
		{
			return (!bContextMenu);
		}

	    /// <summary>
	    /// Creates the arguments for the batch command.
	    /// </summary>
	    /// <returns>arguments from batch command.</returns>
	    public string[] CreateBatchArguments()
	    {
	        // An empty array matches the zero-argument check in ExecuteBatch.
	        return new string[0];
	    }
	}
}
