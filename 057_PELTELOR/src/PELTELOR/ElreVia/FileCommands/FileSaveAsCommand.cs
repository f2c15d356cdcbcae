using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.FileCommands
{
	/// <summary>
	/// Implementation of the FileSaveAs Command.
	/// </summary>
	[TypeGuid("{6D0D9CC5-67A2-46fd-9D29-FDFA326321E5}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_save_project_as.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/Save_Project_As.htm")]
	[AssociatedOnlineHelpTopic("core.FileCommands.File.chm::/Save_Project_As...htm")]
	public class FileSaveAsCommand : IStandardCommand
	{
		private static readonly string[] BATCH_COMMAND = { "file", "saveas" };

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
		public string Description { get { return Properties.Resources.FileSaveAsDescription; } }

		/// <summary>
		/// Gets a value indicating whether the command is currently enabled.
		/// </summary>
		public bool Enabled { get { return APEnvironment.Engine.Projects.PrimaryProject != null; } }

		/// <summary>
		/// Executes this command without user interface.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
            #region Parameter Verification
			if (arguments == null)
				throw new System.ArgumentNullException("arguments");

			if (arguments.Length < 1)
				throw new BatchTooFewArgumentsException(
					this.BatchCommand, arguments.Length, 1);

			if (arguments.Length > 3)
				throw new BatchTooManyArgumentsException(
					this.BatchCommand, arguments.Length, 3);
            #endregion
			
            string stFile = arguments[0];
			string stTempDir = null;
			string stProfile;
			Profile cProfile = null;

            #region Determine Profile
			// Lookup order: built-in profiles, then built-in informational profiles, then custom
			// informational profiles, and last a profile file given as the third argument. If all
			// of these fail, cProfile stays null while stProfile keeps the name.
			if (arguments.Length >= 2)
			{
				stProfile = arguments[1];

				// Try name of any regular built-in profile
				try 
				{
					cProfile = ComponentManager.Singleton.ProfileList.GetProfile(stProfile);
				} 
				catch
				{
					// Try name of any informational profile of this installation built-in 
					try 
					{
						cProfile = ComponentManager.Singleton.InformationalProfileList.GetProfile(stProfile);
					} 
					catch
					{
						// Try name of any informational profile of this installation custom defined
						try 
						{
							cProfile = FileCommandHelper.CustomInformationalProfileService.GetProfile(stProfile);
						} 
						catch
						{
							// Try a profile file given as third parameter
							if (arguments.Length >= 3)
							{
								// The third argument is a temporary profile file, and it is
								// deleted after saving.
								stTempDir = arguments[2];
								// An exception thrown here is not caught and ends the command
								// before anything is saved.
								cProfile = Profile.FromFile(stTempDir);
							}
						}
					}
				}
			}
			else
			{
				stProfile = null;
				cProfile = null;
			}
            #endregion
			IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			
			// Ask user if the released flag of the project shall be removed
			if (project is IProject6)
			{
				IProject6 project6 = (IProject6)project;
				// Released is one flag within the write-protection mask, so it is tested with a
				// bitwise AND.
				if ((project6.GetWriteProtectionMode() & ProjectWriteProtectionMode.Released) != 0)
				{
					// ask user to change mode of application
					if (APEnvironment.MessageService.Prompt(Properties.Resources.PromptRemoveReleasedFlag, PromptChoice.YesNo, PromptResult.No, "PromptRemoveReleasedFlag") == PromptResult.Yes)
					{
						try 
						{
							// If the user declines or clearing the flag fails, the command returns
							// before anything is saved.
							project6.MakeWriteable(ProjectWriteProtectionMode.Released);
							project6.GetWriteProtectionMode();
						}
						catch(Exception ex)
						{
							APEnvironment.MessageService.Error(string.Format(Properties.Resources.RemoveReleasedFlagFailed, ex.Message), "RemoveReleasedFlagFailed", ex);
							return;
						}
					}
					else
						return;
				}
			}

			// ExplicitlySaved is set only when SaveProjectAs reports success.
			if (FileCommandHelper.SaveProjectAs(arguments[0], cProfile, stProfile))
			{
				if (project is IProject5)
					((IProject5)project).ExplicitlySaved = true;
			}
			
            // Delete the profile file if one has been passed as third parameter.
			if (!string.IsNullOrEmpty(stTempDir))
			{
				try 
				{
					AuthFile.Delete(stTempDir);
				} 
				catch {}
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
		public string Name{ get { return Properties.Resources.FileSaveAsName; } }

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
		/// Gets the specified profile from the information profile lists.
		/// </summary>
		/// <param name="stProfile">the profile name</param>
		/// <returns>the profile if any or <c>null</c>.</returns>
		private Profile GetInformationalProfile(string stProfile)
		{
			try 
			{
				return ComponentManager.Singleton.InformationalProfileList.GetProfile(stProfile);
			} 
			catch 
			{
			}

			return null;
		}

	    /// <summary>
	    /// Creates the arguments for the batch command.
	    /// </summary>
	    /// <returns>arguments from batch command.</returns>
	    public string[] CreateBatchArguments()
	    {
	        string filter = Properties.Resources.FileSaveTitle;
	        string path = APEnvironment.Engine.Projects.PrimaryProject.Path;
	        string profile;

	        if (FileCommandHelper.DisplayStandardSaveFileAsDialog(filter, ref path, out profile))
	        {
	            // On a naming error the dialog is shown again through recursion until the user
	            // picks a valid name or cancels.
	            String sErrorMessage = FileCommandHelper.AssertNamingConventions(Path.GetDirectoryName(path), Path.GetFileName(path), null);
	            if (string.IsNullOrEmpty(sErrorMessage))
	            {
	                Profile lProfile = GetInformationalProfile(profile);
                    // ... and does profile set extensions
	                if (APEnvironment.Profile.HasExtensions() && lProfile != null)
	                {
                        IProject project = APEnvironment.Engine.Projects.PrimaryProject;
                        if (project != null)
                        {
                            // ... and is there a type of the project that's not available in the new profile
                            IEnumerable<Guid> unserializableTypes = APEnvironment.ObjectMgr.GetUnserializableTypes(project.Handle, lProfile);
                            IProfileExtensionService2 service = APEnvironment.CreateProfileExtensionService();
                            if (unserializableTypes != null && unserializableTypes.Any() && service != null)
                            {
                                // ... then check if there is an extension that should be changed to the new profile value
                                IEnumerable<MissingTypeInformation2> missings = service.GetMissingTypeInformation(unserializableTypes).Where(p => p.OwningPackageId != Guid.Empty);
                                if (missings.Any())
                                {
                                    // ... then ask the user
                                    IProfileExtensionDialog2 extensionDlg = APEnvironment.CreateProfileExtensionDialog();
                                    extensionDlg.Initalize(lProfile, profile, missings);
                                    extensionDlg.Execute();
                                    if (extensionDlg.Result == ProfileExtensionResult.SaveRereferenced)
                                    {
                                        // ... and save it before the package was removed in order to restore the missing types later 
                                        return new string[] { path, string.Empty, extensionDlg.ProfileToUse };
                                    }
                                    if (extensionDlg.Result == ProfileExtensionResult.Save)
                                    {
                                        // ... and accept incomplete profile: change profile extensions to the new profile and save it as such
                                        profile = extensionDlg.ProfileToUse;
                                    }
                                    else if (extensionDlg.Result == ProfileExtensionResult.Cancel)
                                    {
                                        return null;
                                    }
                                }
                            }
                        }
	                }
                    // The chosen profile name is passed as the second argument even when it is not
                    // informational; ExecuteBatch resolves it.
                    return new string[] { path, profile };
                }

	            APEnvironment.MessageService.Error(sErrorMessage, "AssertNamingConventions");
	            return this.CreateBatchArguments();
	        }

	        return null;
	    }
	}
}
