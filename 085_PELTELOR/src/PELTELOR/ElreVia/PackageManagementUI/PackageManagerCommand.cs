/*
 * Exposes the package manager as a standard command that opens the package manager dialog in setup
 * mode, both from the UI and as the batch command "installation packagemanager". Its static
 * constructor also hooks the engine's UIReady event, so once the type has been used, UI start-up
 * runs a check that may show a rating dialog for the last installed store package. That check is
 * skipped while a lengthy operation is active or when the process was started to execute a command
 * or run a script.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using	PELTELOR.ElreVia.PackageManagement;
using PELTELOR.ElreVia.PackageManagementUI.Properties;

namespace PELTELOR.ElreVia.PackageManagementUI
{
	///<summary>
	/// Command to open the package manager dialog
	///</summary>
	[TypeGuidAttribute("{7D20F8E2-A557-47ff-ABAB-70D417887AC3}")]
	[SuppressMessage("AP.Patterns", "Pat002", Justification="/ No F1 help available")]
	[AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_cds_cmd_package_manager.htm")]
	public class PackageManagerCommand : IStandardCommand
	{
		/// <summary>
		/// Runs once per process, when the type is first used. OnUIReady only runs for UIReady
		/// events raised after this subscription.
		/// </summary>
		static PackageManagerCommand()
		{
			APEnvironment.Engine.UIReady += OnUIReady;
		}
		
		#region IBatchable Members
		
		public string[] CreateBatchArguments()
		{
			return new string[] {};
		}
		
		#endregion

		#region ISpecificWindowContent Members

		public void AddedToUI() {}
		public void RemovedFromUI() {}
		
		#endregion

		#region IStandardCommand Members
		
		public Guid Category
		{
			get { return GUID_INSTALLATIONCOMMANDCATEGORY; }
		}
		public string Name
		{
			get { return Resources.PackageManager_Name; }
		}
		public string Description
		{
			get { return Resources.PackageManager_Description; }
		}
		public string ToolTipText
		{
			// The tooltip reuses the command name.
			get { return ((IStandardCommand)this).Name; }
		}
		public Icon SmallIcon
		{
			get { return Resources.Ico_PackageManager; }
		}
		public Icon LargeIcon
        {
            get { return Resources.Ico_PackageManager; } 
        }
        public bool Enabled { get { return true; } }
        /// <summary>
        /// Hidden in context menus and shown everywhere else.
        /// </summary>
        public bool IsVisible(bool bContextMenu) { return !bContextMenu; }
        public string[] BatchCommand {get {return BATCH_COMMAND;}}
        public void ExecuteBatch(string[] arguments)
        {
        	if (arguments == null)
        		throw new ArgumentNullException("arguments");
        	// The batch form takes no arguments.
        	if (arguments.Length != 0)
        		throw new BatchTooManyArgumentsException(BATCH_COMMAND, arguments.Length, 0);
        	// Without a main frame there is no window to host the modal dialog, so batch runs
        	// without a frame are rejected.
        	if (APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(BATCH_COMMAND);            		
			PackageManagerDialog dlg = new PackageManagerDialog(InstallationMode.Setup);
			dlg.ShowDialog(APEnvironment.FrameForm);
        }
		#endregion
        
        private static void OnUIReady()
        {
        	try
        	{
				bool bLengthyCommandExecuted = false;
				// An engine that does not implement IEngine10 is treated as having no lengthy
				// operation active.
				if(APEnvironment.Engine is IEngine10)
				{
					bLengthyCommandExecuted = ((IEngine10)APEnvironment.Engine).LengthyOperationIsActive;
				}
				
				
				bool bRunScriptOrCommand = false;
				string[] arguments = System.Environment.GetCommandLineArgs();
				foreach(string arg in arguments)
				{
					// The argument is lower-cased and then prefix-matched, so "--RunScript=x" also
					// counts.
					if(arg.ToLowerInvariant().StartsWith(ARGUMENT_EXECUTECOMMAND) || arg.ToLowerInvariant().StartsWith(ARGUMENT_RUNSCRIPT))
					{
						bRunScriptOrCommand = true;
						break;
					}
				}
				
				// Check rating reminder
				if((OptionHelper.ReminderDate.Year != DateTime.MaxValue.Year) && OptionHelper.ReminderDate <= DateTime.Now
				   && !OptionHelper.SuppressRatingReminder && !bLengthyCommandExecuted && !bRunScriptOrCommand)
				{
					// Reached only when the reminder date is not the disabled value (the year of
					// DateTime.MaxValue), has already passed, is not suppressed, and neither a
					// lengthy operation nor a script or command run is active.
					IPackageInstallationInfo lastInstalledPackage = ((IPackageEngine3)APEnvironment.PackageEngine).GetLastInstalledStorePackage();
					// A store package with store info shows the rating dialog. A package that is
					// not from the store leaves the reminder date unchanged, so the check repeats
					// at the next UI start-up.
					if(lastInstalledPackage != null && lastInstalledPackage is IPackageInstallationInfo2)
					{
						IPackageInstallationInfo2 info = (IPackageInstallationInfo2)lastInstalledPackage;
						if(info.StorePackage && info.StoreInfo != null)
						{							
							string skuNumber = info.StoreInfo.SKUNumber;
							RatingDialog dialog = new RatingDialog(info.Name.NeutralString, skuNumber, true);
							dialog.ShowDialog(APEnvironment.FrameForm);
						}
					}
					else
					{
						// When there is no package, or the package lacks the extended info, the
						// reminder is turned off for good by storing the disabled value.
						OptionHelper.ReminderDate = DateTime.MaxValue; // Disable the reminder
					}
				}
        	}
        	catch (Exception ex)
        	{
				// Errors are reported, not rethrown, so they do not reach the code that raised
				// UIReady.
				APEnvironment.MessageService.Error(ex.Message, "PackageManagerUIGeneralErrorDuringUIReady");        		
        	}
        }
        
        #region Member variables

        private const string ARGUMENT_EXECUTECOMMAND = "--executecommand";
        private const string ARGUMENT_RUNSCRIPT = "--runscript";
        private static readonly String[] BATCH_COMMAND = new string[] { "installation", "packagemanager" };
        private static readonly Guid GUID_INSTALLATIONCOMMANDCATEGORY = new Guid("{5D307819-752A-4ea4-BCAC-D96D23491133}");
		
		#endregion
	}
}
