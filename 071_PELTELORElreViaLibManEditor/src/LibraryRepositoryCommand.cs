/*
 * Opens library installation from the main menu, taking no arguments. When
 * Common.EnableRepositoryDialog is set, it shows the repository dialog and does nothing more;
 * otherwise the user picks entries to install into repository 0, and each entry is installed on
 * its own with a success message or error report. Name and description switch on the same flag, so
 * the menu text matches what runs.
 */
#region #using Directives

using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Controls.Common;
using System.Windows.Forms;

#endregion


namespace PELTELOR.ElreVia.LibManEditor
{
	#region #Declarations

	[TypeGuid("{C748310A-0784-46c2-8475-0439C495869B}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_library_repository.htm")]
	[AssociatedOnlineHelpTopic("core.LibManObject.Installation.chm::/library_repository.htm")]
    public class LibraryRepositoryCommand : IStandardCommand
	{
		/// <summary>
		/// Places the command in the installation category instead of the library manager category.
		/// </summary>
		private static readonly Guid GUID_INSTALLATIONCOMMANDCATEGORY = new Guid("{5D307819-752A-4ea4-BCAC-D96D23491133}");
		private static readonly string[] BATCH_COMMAND = new string[] { "installation", "libraryrepository" };
        
        #region #Functions

        #region ICommand members

        public string[] CreateBatchArguments()
        {
            // No arguments, which matches ExecuteBatch's rule that any argument is too many.
            return new string[0];
        }

		public string ToolTipText
		{
			get { return Name; }
		}

		public bool IsVisible(bool bContextMenu)
		{
			// Hidden from every context menu, shown in every other menu.
			return !bContextMenu;
		}

        #endregion
    
        #region IStandardCommand members

        public Icon LargeIcon
		{
			get
			{
				IEngine3 engine = (IEngine3)APEnvironment.Engine;
				return engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.LibManEditor.Resources.LibManEditorLarge.ico");
			}
		}

		public string Description
		{
			get
			{
				if (Common.EnableRepositoryDialog)
				{
					return Strings.LibraryRepositoryCommand_Description;
				}

				return Strings.InstallLibraryCommand_Description;
			}
		}

		public string Name
		{
			get
			{
				if (Common.EnableRepositoryDialog)
				{
					return Strings.LibraryRepositoryCommand_Name;
				}

				return Strings.InstallLibraryCommand_Name;
			}
		}

		public bool Enabled
		{
			get { return true; }
		}

		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");

			// Any argument is rejected, reporting the count given and zero allowed.
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

			if (APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(BatchCommand);

			if (Common.EnableRepositoryDialog)
			{
				LibraryRepositoryDialog dialog = new LibraryRepositoryDialog();

				Guid stateID = new Guid("{3A03D852-8E71-4D6B-BC3C-05487C184679}");
				DialogHelper.RestoreStateWithPosition(dialog, stateID);
				// The dialog's result is ignored; only its position is stored afterwards.
				dialog.ShowDialog(APEnvironment.FrameForm);
				DialogHelper.StoreState(dialog,stateID);

				return;
			}

			Guid sourceObjectSpecGuid;
			// The out GUID selects the install path below: Guid.Empty means a plain install, any
			// other value means conversion from that source first.
			string[] selectedRepoEntrys = Common.SelectLibrariesToInstall(APEnvironment.FrameForm, out sourceObjectSpecGuid);

			if (selectedRepoEntrys != null)
			{
				foreach (string repoEntry in selectedRepoEntrys)
				{
					try
					{
						// Both paths install into the first repository, index 0.
						IManagedLibrary managedLibrary = sourceObjectSpecGuid == Guid.Empty
							? APEnvironment.ManagedLibraryMgr.InstallLibrary(APEnvironment.ManagedLibraryMgr.GetRepository(0), repoEntry, true)
							: ((ILibraryUIServices)LibraryUIServices.Singleton).ConvertAndInstallLibrary(APEnvironment.FrameForm, APEnvironment.ManagedLibraryMgr.GetRepository(0), repoEntry, sourceObjectSpecGuid);

						// A null result gives no message, neither success nor error.
						if (managedLibrary != null)
						{
							APEnvironment.MessageService.Information(string.Format(Strings.LibraryInstalledSuccessfully, managedLibrary.DisplayName), "LibraryInstalledSuccessfully");
						}
					}
					catch (Exception ex)
					{
						// The catch sits inside the loop, so one failed entry does not stop the
						// rest; an exception with an empty message is dropped without any report.
						if (!String.IsNullOrEmpty(ex.Message))
						{
							APEnvironment.MessageService.Error(ex.Message, "LibraryInstallationError", ex);
						}
					}
				}
			}
		}

		public void AddedToUI()
		{
		}

		public Icon SmallIcon
		{
			get
			{
				IEngine3 engine = (IEngine3)APEnvironment.Engine;
				return engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.LibManEditor.Resources.LibManEditorSmall.ico");
			}
		}

		public void RemovedFromUI()
		{
		}

		public Guid Category
		{
			get { return GUID_INSTALLATIONCOMMANDCATEGORY; }
		}

		public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }
        #endregion
        #endregion
    }

	#endregion
}
