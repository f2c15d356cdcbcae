/*
 * Modal dialog that sets a drive's firmware version beside the project's version and offers to
 * upgrade the project's device description to the drive's version. The constructor stores the
 * drive, wizard manager, device object and both versions. It enables the project upgrade only when
 * the project version is older, and makes the window its own DataContext so DriveFirmware and
 * ProjectFirmware can be shown. The project upgrade runs the engine's device replace batch command
 * through UpgradeDeviceDescription, then closes with a true result. CreateBatchArguments and
 * GetActiveDevice read the engine's primary project and object manager to build arguments and
 * resolve devices.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using EvreZo.Inverter.BrilaVia.Interfaces;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ApplicationObject;
using EvreZo.Common;

namespace EvreZo.Inverter.BrilaVia.View.Windows
{
    public partial class FirmwareVersionDialog : Window
    {
        IInverterDrive selectedDrive;
        IWizardManager wizardManager;
        IDeviceObject deviceObject;

        Version driveVersion;
        Version projectVersion;

        public FirmwareVersionDialog(IInverterDrive selectedDrive, IWizardManager wizardManager, IDeviceObject deviceObject, Version driveVersion, Version projectVersion)
        {
            this.selectedDrive = selectedDrive;
            this.wizardManager = wizardManager;
            this.deviceObject = deviceObject;
            this.projectVersion = projectVersion;
            this.driveVersion = driveVersion;

            InitializeComponent();

            // The firmware upgrade button starts disabled for every pair of versions.
            UpgradeFirmwareButton.IsEnabled = false;

            // Example: project 1.2 against drive 1.3 compares below zero, so the button stays
            // enabled; an equal or newer project version disables it.
            if (!(projectVersion.CompareTo(driveVersion) < 0))
            {
                UpgradeProjectButton.IsEnabled = false;
            }
            FirmwareDialogWindow.DataContext = this;
        }

        public Version DriveFirmware
        {
            get
            {
                return driveVersion;
            }
        }

        public Version ProjectFirmware
        {
            get
            {
                return projectVersion;
            }
        }

        private void UpgradeDeviceDescription(string targetVersion)
        {
            // Looks up the engine's batch command registered under the path device, replace.
            ICommand batchCommand = SystemInstances.Engine.CommandManager.GetBatchCommand(new string[]
		    {
			    "device",
			    "replace"
		    });
            int handle = this.wizardManager.ProjectManager.CurrentElreViaProject.Handle;
            // Five arguments in this order: project handle, device type, device id, the version to
            // switch to, and the device object's guid.
            string[] arguments = new string[]
		        {
			        handle.ToString(),
			        this.deviceObject.DeviceIdentification.Type.ToString(),
			        this.deviceObject.DeviceIdentification.Id,
			        targetVersion,
                    this.deviceObject.MetaObject.ObjectGuid.ToString()
	            };
            batchCommand.ExecuteBatch(arguments);
        }

        /// <summary>
        /// Builds the batch arguments for the device selected in the project tree.
        /// </summary>
        /// <param name="deviceId">Reference to a device.</param>
        /// <param name="stName">The STName.</param>
        /// <returns>Returns Arguments.</returns>
        private string[] CreateBatchArguments(IDeviceIdentification deviceId, string stName)
        {
            ISVNode sVNode = null;
            // A node is used only when exactly one is selected; no selection or several selections
            // make the method return null.
            if (SystemInstances.Engine.Projects.PrimaryProject != null && SystemInstances.Engine.Projects.PrimaryProject.SelectedSVNodes != null && SystemInstances.Engine.Projects.PrimaryProject.SelectedSVNodes.Length == 1)
            {
                sVNode = SystemInstances.Engine.Projects.PrimaryProject.SelectedSVNodes[0];
            }
            if (sVNode == null)
            {
                return null;
            }
            // Module identifications get a sixth argument, -M= followed by the module id, placed
            // before the guid; other devices get five.
            if (deviceId is IModuleIdentification)
            {
                return new string[]
				{
					sVNode.ProjectHandle.ToString(),
					deviceId.Type.ToString(),
					deviceId.Id,
					deviceId.Version,
					"-M=" + ((IModuleIdentification)deviceId).ModuleId,
					sVNode.ObjectGuid.ToString()
				};
            }
            return new string[]
			{
				sVNode.ProjectHandle.ToString(),
				deviceId.Type.ToString(),
				deviceId.Id,
				deviceId.Version,
				sVNode.ObjectGuid.ToString()
			};
        }

        /// <summary>
        /// Returns the selected device object, which is online connected.
        /// </summary>
        /// <param name="projectHandle">Project handle of the selected device.</param>
        /// <param name="activeApplicationGuid">Guid of the selected device object</param>
        /// <returns>Returns Active Device.</returns>
        public static IDeviceObject GetActiveDevice(int projectHandle, Guid activeApplicationGuid)
        {
            if (SystemInstances.ObjectMgr == null)
            {
                return null;
            }
            if (SystemInstances.Engine.Projects.PrimaryProject == null)
            {
                return null;
            }
            if (activeApplicationGuid == Guid.Empty)
            {
                return null;
            }
            // Resolution takes two reads: first the application object by its guid, then the
            // device it points to through DeviceGuid. The second read uses the project handle of
            // the found object, not the handle passed in.
            IMetaObject metaObject = SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, activeApplicationGuid);
            if (metaObject == null)
            {
                return null;
            }
            IApplicationObject applicationObject = metaObject.Object as IApplicationObject;
            // An object that is not an application, or one with an empty device guid, gives null,
            // like each missing piece checked above.
            if (applicationObject == null || applicationObject.DeviceGuid == Guid.Empty)
            {
                return null;
            }
            metaObject = SystemInstances.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, applicationObject.DeviceGuid);
            if (metaObject == null)
            {
                return null;
            }
            return metaObject.Object as IDeviceObject;
        }

        private void UpgradeProjectButton_Click(System.Object sender, RoutedEventArgs e)
        {
            // Replaces the device description with the drive's version string, so the project
            // matches the firmware on the drive.
            UpgradeDeviceDescription(driveVersion.ToString());
            // Setting DialogResult needs the window to have been opened with ShowDialog; WPF
            // throws otherwise.
            DialogResult = true;
            Close();
        }

        private void LoadProjectButton_Click(System.Object sender, RoutedEventArgs e)
        {
        }

        private void UpgradeFirmwareButton_Click(System.Object sender, RoutedEventArgs e)
        {
            // Returns the same true result as the project upgrade, but runs no command here.
            DialogResult = true;
            Close();
        }

        private void DoNothingButton_Click(System.Object sender, RoutedEventArgs e)
        {
            // A null result leaves the caller with neither true nor false, meaning no choice was
            // made.
            DialogResult = null;
            Close();
        }
    }
}
