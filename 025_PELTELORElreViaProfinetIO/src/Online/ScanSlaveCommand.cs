/*
 * Context-menu command that opens the scan dialog for a single selected slave node in the primary
 * project. It loads that slave's configuration, finds the slave's master, and builds a
 * ScanDialogController filtered to the slave's vendor and device IDs. It then links controller and
 * form both ways and shows the form modally. Enabled repeats the same selection and configuration
 * check, and the command is visible only in context menus while that check passes.
 */
using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Online;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ProfinetIO.Online
{
    [AssociatedOnlineHelpTopic("core.devicescan.devices.chm::/scan_devices.htm")]
    [TypeGuid("{18E1EC9D-B571-4cfb-9E3D-D94DD05B3F7F}")]
    public class ScanSlaveCommand : IStandardCommand
    {
        /// <summary>
        /// Fetched from ConfigController on every access, not cached.
        /// </summary>
        public IDeviceManager DeviceManager
        {
            get
            {
                return ConfigController.GetInstance().DeviceManager;
            }
        }

        /// <summary>
        /// The arguments are not read. Without a primary project, with no node or several nodes
        /// selected, or without a slave configuration, it returns without any message.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            IProject project = SystemInstances.Engine.Projects.PrimaryProject;
            if (project != null)
            {
                ISVNode[] sveNodes = project.SelectedSVNodes;
                if (sveNodes != null && sveNodes.Length == 1)
                {
                    Guid id = sveNodes[0].ObjectGuid;
                    IDeviceManagerInfo slaveInfo = this.DeviceManager.CreateInfo(sveNodes[0].ProjectHandle, id);
                    ConfigManager configManager = ConfigController.GetInstance().ConfigManager;
                    SlaveConfig config = configManager.LoadSlaveConfig(slaveInfo);
                    if (config != null)
                    {
                        uint tmpDeviceID = config.slaveParams.deviceID;
                        uint tmpVendorID = config.slaveParams.vendorID;

                        // The master is looked up with the project's handle, while the slave info
                        // above uses the node's own project handle.
                        IDeviceManagerInfo masterInfo = configManager.GetMasterForSlave(project.Handle, id);
                        ScanDialogController controller = new ScanDialogController(masterInfo);
                        controller.DeviceManager = this.DeviceManager;
                        // Init runs before the form exists, so the master configuration is loaded
                        // before any scan result is rendered.
                        controller.Init(slaveInfo, tmpDeviceID, tmpVendorID);

                        DeviceScanForm dlg = new DeviceScanForm();
                        // Both directions are needed: the controller calls DisplaySlaves and
                        // EnableCopy on the form, and the form calls back into the controller.
                        controller.ScanDialog = dlg;
                        dlg.Controller = controller;
                        dlg.ShowDialog(SystemInstances.FrameForm);
                    }
                }
            }
        }

        public static readonly Guid GUID_DEVICECMDCATEGORY = new Guid("61ACA6D6-F298-47be-972E-99601E7E9410");

        #region IStandardCommand Members

        /// <summary>
        /// Loads the selected slave's configuration again on every query; only a loadable slave
        /// configuration enables the command.
        /// </summary>
        public bool Enabled
        {
            get
            {
                IProject primaryProject = SystemInstances.Engine.Projects.PrimaryProject;
                SlaveConfig config = this.GetSelectedSlaveConfig(primaryProject);
                return !(config == null);
            }
        }

        private SlaveConfig GetSelectedSlaveConfig(IProject primaryProject)
        {
            if (primaryProject != null)
            {
                ISVNode[] selectedNodes = primaryProject.SelectedSVNodes;
                if (selectedNodes != null && selectedNodes.Length == 1)
                {
                    Guid deviceGuid = selectedNodes[0].ObjectGuid;
                    IDeviceManagerInfo info = this.DeviceManager.CreateInfo(selectedNodes[0].ProjectHandle, deviceGuid);
                    ConfigManager configManager = ConfigController.GetInstance().ConfigManager;
                    SlaveConfig config = configManager.LoadSlaveConfig(info);
                    return config;
                }
            }
            return null;
        }

        /// <summary>
        /// Never shown in menus other than the context menu.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            return bContextMenu && this.Enabled;
        }

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }

        #endregion

        #region ICommand Members

        public Guid Category
        {
            get { return GUID_DEVICECMDCATEGORY; }
        }

        public string Name
        {
            get { return Strings.CmdOnlineCheck_Name; }
        }

        public string Description
        {
            get { return Strings.CmdOnlineCheck_Desc; }
        }

        public string ToolTipText
        {
            get { return Strings.CmdOnlineCheck_Tooltip; }
        }

        public System.Drawing.Icon SmallIcon
        {
            get { return null; }
        }

        public System.Drawing.Icon LargeIcon
        {
            get { return null; }
        }

        public string[] BatchCommand
        {
            get { return null; }
        }

        /// <summary>
        /// Supplies no arguments, matching ExecuteBatch, which ignores them.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        #endregion
    }
}
