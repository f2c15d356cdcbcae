/*
 * Context-menu command for a single selected device in the navigator whose exact identification is
 * missing from the device repository but has a parsable version. Running it opens the download
 * dialog for that device, and saves the device cache when the number of installed devices changed.
 * CreateBatchArguments captures the selection as a project handle and an object GUID string.
 * ExecuteBatch parses exactly those two back, so both methods must keep the same format.
 */
#region Using directives
using System.Diagnostics;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Common;
using System;
using PELTELOR.ElreVia.DeviceObject;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.NavigatorControl;
#endregion

namespace PELTELOR.ElreVia.DeviceRepository
{
	///<summary>
	///Downloads the missing devices
	///</summary>
	[TypeGuid("{A3CB0388-DA1D-40D7-8455-DE494FB0E527}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_device_repository.htm")]
    public class DownloadMissingDevices : IStandardCommand
	{
        public string[] CreateBatchArguments()
        {
            // An empty array results when no device is selected or the device is not an
            // IDeviceObject5, which ExecuteBatch then rejects as too few arguments.
            IDeviceObject5 device = GetSelectedDevice() as IDeviceObject5;
            if (device != null)
            {
                return new string[] { device.MetaObject.ProjectHandle.ToString(), device.MetaObject.ObjectGuid.ToString() };
            }
            else
            {
                return new string[0];
            }
        }
        public void AddedToUI()
		{
		}
		public void RemovedFromUI()
		{
		}
        public Guid Category
        {
            get
            {
                return DeviceCommandCategory.TypeGuid;
            }
        }
		public string Name
		{
			get
			{
                return Strings.CommandDownloadMissing;
            }
		}
		public string Description
		{
			get
			{
                return Strings.CommandDownloadMissingDescription;
			}
		}
		public string ToolTipText
		{
			get
			{
				return this.Description;
			}
		}
		public Icon SmallIcon
		{
			get
			{
				IEngine engine = APEnvironment.Engine;
				return engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.DeviceRepository.Images.DeviceIconSmall.ico");
			}
		}
		public Icon LargeIcon
		{
			get
			{
				IEngine engine = APEnvironment.Engine;
				return engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.DeviceRepository.Images.DeviceIconLarge.ico");
			}
		}
		public bool Enabled
		{
			get
			{
				return true;
			}
		}
        /// <summary>
        /// Returns null without a primary project, without exactly one selected node, or when the
        /// node's object type is not a device.
        /// </summary>
        public static IDeviceObject GetSelectedDevice()
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                return null;
            }
            ISVNode[] selectedNodes = APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes;
            if (selectedNodes == null || selectedNodes.Length != 1)
            {
                return null;
            }
            IMetaObjectStub stub = selectedNodes[0].GetMetaObjectStub();
            // The type is checked on the stub before loading, so only device objects are read
            // through the object manager.
            if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
            {
                IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid);
                Debug.Assert(metaObj != null);
                return (IDeviceObject)metaObj.Object;
            }
            return null;
        }
        public bool IsVisible(bool bContextMenu)
        {
            // Every condition must hold: context menu, device download supported, an active
            // navigator view, a selected IDeviceObject5, no installed device with its
            // identification, and a version that ParseVersion accepts.
            if (bContextMenu && !OptionsHelper.DeviceDownloadNotSupported)
            {
                if (APEnvironment.Engine.Frame != null && APEnvironment.Engine.Frame.ActiveView is INavigatorControl)
                {
                    IDeviceObject5 deviceObject = GetSelectedDevice() as IDeviceObject5;
                    if (deviceObject != null)
                    {
                        if (APEnvironment.DeviceRepository.GetDevice(deviceObject.DeviceIdentificationNoSimulation) == null)
                        {
                            if (DeviceIdentification.ParseVersion(deviceObject.DeviceIdentificationNoSimulation.Version) != null)
                            {
                                return true; // download only makes sense for versions
                            }
                        }
                    }
                }
            }
            return false;
        }
        public string[] BatchCommand
        {
            get
            {
                // A new empty array is returned on each read.
                return new string[0];
            }
        }
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            // Exactly two arguments are accepted: the project handle and the object GUID from
            // CreateBatchArguments.
            if (arguments.Length > 2)
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 2);
            if (arguments.Length < 2)
                throw new BatchTooFewArgumentsException(this.BatchCommand, arguments.Length, 2);

            int projectHandle;
            Guid objectGuid;
            // If either argument fails to parse, the command returns without any message.
            if (arguments.Length > 0 && int.TryParse(arguments[0], out projectHandle) && Guid.TryParse(arguments[1], out objectGuid))
            {
                IDeviceObject5 deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid).Object as IDeviceObject5;
                if (deviceObject != null)
                {
                    DeviceDownloadItem item = new DeviceDownloadItem(deviceObject.DeviceIdentificationNoSimulation, deviceObject.DeviceInfo);
                    // Only the totals are compared: 120 before and 121 after triggers a save,
                    // while an install offset by a removal leaves the cache unsaved.
                    int deviceCountBefore = APEnvironment.DeviceRepository.GetAllDevices().Count; // store count for checking if user installed a device
                    IRepositorySource repository = DeviceRepository.DefaultRepository;
                    DeviceDownloadDialog downloadDlg = new DeviceDownloadDialog(new DeviceDownloadItem[] { item }, repository);
                    downloadDlg.ShowDialog();
                    if (deviceCountBefore != APEnvironment.DeviceRepository.GetAllDevices().Count)
                    {
                        APEnvironment.DeviceRepository.SaveDeviceCache();
                    }
                }
            }
        }
	}
}
