/*
 * A context-menu command that opens the topology dialog for a master device selected in the
 * primary project. Enabled is true only when exactly one node is selected and its guid is among
 * the ConfigController's master guids, and IsVisible adds the condition that the request is for a
 * context menu. ExecuteBatch repeats the project, selection and controller checks but not the
 * master check, then builds the form and its dialog controller and shows the form modally. It has
 * no icons and no batch command, and it creates empty batch arguments.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.ProfinetIO.Util;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ProfinetIO.Topology
{
    [TypeGuidAttribute("{0861B406-77E6-41CC-B686-CEB4B2C6DA61}")]
    public class PNTopologyCommand : IStandardCommand
    {
        /// <summary>
        /// Category returns this guid for the command.
        /// </summary>
        public static readonly Guid GUID_DEVICECMDCATEGORY=new Guid("61ACA6D6-F298-47be-972E-99601E7E9410");

        #region ICommand implementation

        public void ExecuteBatch(string[] arguments)
        {
            // select the only node in the project tree as master
            IProject project = SystemInstances.Engine.Projects.PrimaryProject;
            if (project != null)
            {
                Core.Objects.ISVNode[] selection = project.SelectedSVNodes;
                // Runs only with exactly one selected node; zero or several selections do nothing.
                if (selection != null && selection.Length == 1)
                {
                    Guid masterGuid = selection[0].ObjectGuid;
                    // get instance of the ConfigController for the specified handle
                    Config.ConfigController configController = Config.ConfigController.GetInstance();
                    if (configController != null)
                    {
                        TopologyForm frm = new TopologyForm();
                        // The dialog controller gets the project handle, the selected guid and the
                        // form before the form is shown.
                        TopoDialogController topoController = new TopoDialogController(project.Handle, masterGuid, frm);
                        // Modal, so this call blocks until the dialog is closed.
                        frm.ShowDialog(SystemInstances.FrameForm);
                    }
                }
            }
        }

        public bool Enabled
        {
            get
            {
                IProject project = SystemInstances.Engine.Projects.PrimaryProject;
                if (project != null)
                {
                    Core.Objects.ISVNode[] selection = project.SelectedSVNodes;
                    if (selection != null && selection.Length == 1)
                    {
                        Config.ConfigController configController = Config.ConfigController.GetInstance();
                        if (configController != null)
                        {
                            // Example: one selected node whose guid is in MasterGuids.DeviceGuids
                            // gives true; any other node gives false.
                            return configController.MasterGuids.DeviceGuids.Contains(selection[0].ObjectGuid);
                        }
                    }
                }
                return false;
            }
        }

        public bool IsVisible(bool bContextMenu)
        { 
            // Hidden from non-context menus even when enabled.
            return bContextMenu && Enabled;
        }
        
        public void AddedToUI()
        { 
        }

        public void RemovedFromUI()
        { 
        }

        #endregion

        #region IDescription implementation

        public System.Guid Category
        {
            get { return GUID_DEVICECMDCATEGORY; }
        }

        public string Name
        {
            get { return TopoRes.CommandName; }
        }

        public string Description
        {
            get { return TopoRes.CommandDesc; }
        }

        public string ToolTipText
        {
            get { return TopoRes.CommandToolTip; }
        }

        public Icon SmallIcon
        {
            get { return null; }
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        #endregion

        #region ICommandBatch implementation

        public string[] BatchCommand
        {
            get { return null; }
        }

        public string[] CreateBatchArguments()
        {
            return new string[]{};
        }

        #endregion
    }
}
