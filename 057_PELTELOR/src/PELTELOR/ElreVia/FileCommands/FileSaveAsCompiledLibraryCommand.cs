using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using System.Security.Cryptography;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.FileCommands
{
	/// <summary>
	/// Implementation of the FileSaveAsCompiledLibrary Command.
	/// </summary>
	[TypeGuid("{82D40622-DCC1-414c-ADE2-2068C2C1808A}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_save_project_as_compiled_library.htm")]
	[AssociatedOnlineHelpTopic("core.FileCommands.File.chm::/save_project_as_compiled_library.htm")]
	public class FileSaveAsCompiledLibraryCommand : IStandardCommand
	{
		/// <summary>
		/// Batch form is "file saveascompiledlibrary &lt;target file&gt;", with exactly one
		/// argument.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = { "file", "saveascompiledlibrary" };

		/// <summary>
		/// Each of these assembly GUIDs is pinned to the compiler version in use when the
		/// compiled-library profile is built.
		/// </summary>
		internal static Guid LMMASSEMBLYGUID = 
			new Guid("{F0B1693D-58CA-4ef3-A79F-D3CB923FF030}");
		private static Guid C16XASSEMBLYGUID = 
			new Guid("{6516B443-CDAB-41f6-A35B-633734078C06}");
		private static Guid X86ASSEMBLYGUID = 
			new Guid("{4D549ABE-432F-4f5a-9A63-C999E08184B1}");
		private static Guid ARMASSEMBLYGUID = 
			new Guid("{07ED2588-0115-47c3-AFFA-EB61926D9B4E}");
		private static Guid BLACKFINASSEMBLYGUID = 
			new Guid("{99AFA4AB-EEFE-427c-B853-2FC30C05A9A2}");
		private static Guid MIPSASSEMBLYGUID = 
			new Guid("{1EEBE15A-C061-462c-807F-A9F1BF59A58E}");
		private static Guid NIOSASSEMBLYGUID = 
			new Guid("{969AB52C-C00E-4e99-B69D-7BD77CFDFB3F}");
		private static Guid PPCASSEMBLYGUID = 
			new Guid("{98B642A9-90AF-4563-9358-5F007CE19839}");
		private static Guid SHASSEMBLYGUID = 
			new Guid("{E2A16D6C-20E0-44d4-AD31-22ADA0A08240}");
		private static Guid TRICOREASSEMBLYGUID = 
			new Guid("{E3A5A72B-4AFA-472c-85D7-CCBBB0F526BA}");
		private static Guid RISCASSEMBLYGUID =
			new Guid("{07BE82CD-3680-4bcb-A957-5E99570843D7}");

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
		public string Description { get { return Properties.Resources.FileSaveAsCompiledLibraryDescription; } }

		/// <summary>
		/// Gets a value indicating whether the command is currently enabled.
		/// </summary>
		public bool Enabled{ get { return true; } }

		/// <summary>
		/// Creates the profile needed to compile a locked library
		/// </summary>
		/// <returns>the requested profile</returns>
		private static Profile CreateCompiledLibProfile()
		{
			// Every GUID pinned below gets this exact version.
			Version stCompilerVersion = APEnvironment.CompilerVersionMgr.CompilerVersionToUse();
			Profile originalProfile = APEnvironment.Profile;
			Profile profile = new Profile();

			// Copy every constraint of the current profile so that the application profile itself
			// is not changed.
			foreach (Guid guid in originalProfile.GetEntries())
			{
				profile.SetVersionConstraint(guid, originalProfile.GetVersionConstraint(guid));
			}

			// These overrides come after the copy so that they replace any constraint copied for
			// the same GUID.
			profile.SetVersionConstraint(LMMASSEMBLYGUID, new ExactVersionConstraint(stCompilerVersion));
			profile.SetVersionConstraint(C16XASSEMBLYGUID, new ExactVersionConstraint(stCompilerVersion));
			profile.SetVersionConstraint(X86ASSEMBLYGUID, new ExactVersionConstraint(stCompilerVersion));
			profile.SetVersionConstraint(ARMASSEMBLYGUID, new ExactVersionConstraint(stCompilerVersion));
			profile.SetVersionConstraint(BLACKFINASSEMBLYGUID, new ExactVersionConstraint(stCompilerVersion));
			profile.SetVersionConstraint(MIPSASSEMBLYGUID, new ExactVersionConstraint(stCompilerVersion));
			profile.SetVersionConstraint(NIOSASSEMBLYGUID, new ExactVersionConstraint(stCompilerVersion));
			profile.SetVersionConstraint(PPCASSEMBLYGUID, new ExactVersionConstraint(stCompilerVersion));
			profile.SetVersionConstraint(SHASSEMBLYGUID, new ExactVersionConstraint(stCompilerVersion));
			profile.SetVersionConstraint(TRICOREASSEMBLYGUID, new ExactVersionConstraint(stCompilerVersion));
			profile.SetVersionConstraint(RISCASSEMBLYGUID, new ExactVersionConstraint(stCompilerVersion));

			return profile;
		}

		/// <summary>
		/// Executes this command without user interface.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new System.ArgumentNullException("arguments");
			if (arguments.Length > 1)
				throw new BatchTooManyArgumentsException(
					this.BatchCommand, arguments.Length, 1);
			else if (arguments.Length < 1)
				throw new BatchTooFewArgumentsException(
					this.BatchCommand, arguments.Length, 1);

			// PrimaryProject is not checked for null, so this command assumes an open project.
			if (APEnvironment.Engine.Projects.PrimaryProject.Dirty)
			{
				// Yes saves first, No compiles from the current in-memory state, and Cancel or any
				// other result aborts without compiling.
				switch (APEnvironment.MessageService.Prompt(
					Properties.Resources.ProjectUnsavedChanges2,
					PromptChoice.YesNoCancel, PromptResult.Yes, "ProjectUnsavedChanges2"))
				{
					case PromptResult.Yes:
						if (FileCommandHelper.SaveProject(null, null))
						{
							IProject project = APEnvironment.Engine.Projects.PrimaryProject;
							if (project is IProject5)
								((IProject5)project).ExplicitlySaved = true;
						}
						break;
					case PromptResult.No: // continue without change
						break;
					case PromptResult.Cancel:
						return;
					default:
						return;
				}
			}

			try
			{
				// This returns null when signing is not activated, and the library is then saved
				// unsigned.
				RSA strongName = GetStrongName();
				Profile profile = CreateCompiledLibProfile();
				APEnvironment.ManagedLibraryMgr.SavePrimaryProjectAsCompiledLibrary(arguments[0],
					profile, null, strongName);
			}
			catch(Exception ex)
			{
				// Only exceptions whose type name contains "ManagedLibrary" are shown to the user,
				// after which the project information command is opened; every other exception is
				// rethrown unchanged.
				if (ex.GetType().Name.Contains("ManagedLibrary"))
				{
					APEnvironment.MessageService.Error(ex.Message, "FileSaveAsCompiledLibraryError", ex);
					// A failure to open the project information must not hide the error that was
					// already shown.
					try
					{
						if (APEnvironment.Engine.CommandManager is ICommandManager2)
						{
							((ICommandManager2)APEnvironment.Engine.CommandManager).ExecuteCommand(FileCommandHelper.GUID_PROJECTINFOCOMMAND, new string[] { });
						}
					}
					catch
					{
						//do nothing, just display error message above
					}
				}
				else
				{
					throw;
				}
			}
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
		public string Name{ get { return Properties.Resources.FileSaveAsCompiledLibraryName; } }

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
			if(bContextMenu)
				return false;
			IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			// Hidden for non-library projects and when simplified library handling is on.
			return ((project != null) && (project.Path != null) 
				&& (Path.GetExtension(project.Path) != null) 
				&& (Path.GetExtension(project.Path).ToLowerInvariant() == ".library")
				&& (!FileCommandHelper.SimplifiedLibraryHandling)); 
		}

        /// <summary>
        /// Creates the arguments for the batch command.
        /// </summary>
        /// <returns>arguments from batch command.</returns>
        public string[] CreateBatchArguments()
	    {
            // PrimaryProject is assumed non-null here; the dialog starts in the project's folder
            // with its base name.
            string projectPath = APEnvironment.Engine.Projects.PrimaryProject.Path;
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.DefaultExt = "compiled-library";
            saveFileDialog.Filter = Properties.Resources.FileSaveAsCompiledLibraryFilter;
            saveFileDialog.Title = Properties.Resources.FileSaveAsCompiledLibraryTitle;
            saveFileDialog.FileName = Path.GetFileNameWithoutExtension(projectPath);
            saveFileDialog.InitialDirectory = Path.GetDirectoryName(projectPath);
            if (saveFileDialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
            {
                return new string[] { saveFileDialog.FileName };
            }

            // Null means the dialog was cancelled and no batch arguments are produced.
            return null;
	    }

        /// <summary>
        /// Returns an RSA instance for signing the compiled library
        /// if signing is activated in the project information.
        /// </summary>
        /// <returns>RSA or null if no signing is activated</returns>
        private static RSA GetStrongName()
        {
            // Get project info object
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if(project == null)
                return null;
            IProjectInfoObject projectInfo = FileCommandHelper.GetProjectInfoObject(project);
            if(projectInfo == null)
                return null;

            // ActivateSigning and PrivateKeyFile
            object activateSigning = projectInfo.GetValue("ActivateSigning");
            object strongNameFileName = projectInfo.GetValue("PrivateKeyFile");
            // Signing applies only when ActivateSigning is exactly true and PrivateKeyFile is a
            // string; any other value type means the library is not signed.
            if((activateSigning!=null) && (activateSigning is bool) 
                && ((bool)activateSigning == true)
                && (strongNameFileName!=null) && (strongNameFileName is string))
            {
                // if not already as full path, make it relative to the project directory
                string strongNameFilePath = (string)strongNameFileName;
                // A relative key path is taken as relative to the project folder, for example
                // "keys\lib.snk" next to "C:\proj\lib.library" becomes "C:\proj\keys\lib.snk".
                if(!Path.IsPathRooted(strongNameFilePath))
                {
                    strongNameFilePath = Path.Combine(Path.GetDirectoryName(project.Path), strongNameFilePath);
                }

                return APEnvironment.ManagedLibraryMgr.LoadStrongNameFile(strongNameFilePath);
            }
            else
            {
                return null;
            }
        }
	}
}
