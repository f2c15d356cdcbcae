using System;
using System.Linq;
using System.Drawing;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.OnlineHelp;
namespace PELTELOR.ElreVia.FileCommands
{
	/// <summary>
	/// Implementation of the FileSaveAndInstall Command.
	/// </summary>
	[TypeGuid("{AA561B90-E851-48a8-9FED-BC7669C5E1D3}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_save_project_and_save_into_library_repository.htm")]
	[AssociatedOnlineHelpTopic("core.FileCommands.File.chm::/Save_Project_And_Save_Into_Library_Repository.htm")]
	public class FileSaveAndInstallCommand : IStandardCommand
	{
		/// <summary>
		/// Batch form is "file saveandinstall" and takes no further arguments.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = { "file", "saveandinstall" };

		public void AddedToUI()
		{
		}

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
		public string Description { get { return Properties.Resources.FileSaveAndInstallDescription; } }

		/// <summary>
		/// Gets a value indicating whether the command is currently enabled.
		/// </summary>
		public bool Enabled
		{
			get
			{
				// With no primary project there is nothing to save or install, so the command is
				// disabled.
				IProject project = APEnvironment.Engine.Projects.PrimaryProject;
				if (project == null)
					return false;
				// A project without IProject6 cannot report write protection, so it is not
				// restricted here.
				IProject6 project6 = project as IProject6;
				// Enabled unless the project is write-protected and also has unsaved changes,
				// because a protected dirty project could not be saved before installing.
				return project6 == null 
					|| (project6.GetWriteProtectionMode() == 0) 
					|| (!project.Dirty);
			}
		}

		/// <summary>
		/// Executes this command without user interface.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new System.ArgumentNullException("arguments");
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);

			IProject6 project = APEnvironment.Engine.Projects.PrimaryProject as IProject6;
			if (project == null)
				return;

			// The save is skipped for a write-protected project, but the install below still runs
			// with the file as it is on disk.
			if (project.GetWriteProtectionMode() == 0)
			{
				// ExplicitlySaved is set only when the save reports success; a failed or cancelled
				// save stops before the install.
				if (!FileCommandHelper.SaveProject(null, null))
					return;
				project.ExplicitlySaved = true;
			}

			// Repository index 0 is the target of the install.
			IManagedLibraryRepository repository = 
				APEnvironment.ManagedLibraryMgr.GetRepository(0);
			// The file at project.Path is installed, so the save above must come first or unsaved
			// edits would be left out.
			APEnvironment.ManagedLibraryMgr.InstallLibrary(repository, project.Path, true);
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
		public string Name{ get { return Properties.Resources.FileSaveAndInstallName; } }

		/// <summary>
		/// Gets a small icon (16x16 pixel) for this command.
		/// </summary>
		public System.Drawing.Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.FileCommands.Resources.FileSaveAndInstall.ico");
			}
		}

		/// <summary>
		/// Gets the tool tip text of this command.
		/// </summary>
		public string ToolTipText { get { return Name; } }

		/// <summary>
		/// Shown only in the application menu, and only when the primary project path ends in
		/// ".library", compared case-insensitively.
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			// Show in application menu.
			return ((!bContextMenu) && (APEnvironment.Engine.Projects.PrimaryProject != null) 
				&& (APEnvironment.Engine.Projects.PrimaryProject.Path != null) 
				&& (Path.GetExtension(APEnvironment.Engine.Projects.PrimaryProject.Path) != null) 
				&& (Path.GetExtension(APEnvironment.Engine.Projects.PrimaryProject.Path).ToLowerInvariant() == ".library"));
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
