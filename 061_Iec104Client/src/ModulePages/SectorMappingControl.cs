/*
 * Shows the sector's object mappings in one grid bound to the mapping binding type for the edited
 * object. An online controls manager tracks the grid so it can follow online mode. A user status
 * manager, keyed by the object guid and this control's type name, stores and restores the grid's
 * user status. Reload, Save, selection and standard command members all forward to the grid.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CodeBase.DeviceBinding;
using CodeBase.Grid;
using CodeBaseUI.ControlUserStatus;
using CodeBaseUI.OnlineMode;
using Iec104.Client.Bindings;
using PELTELOR.ElreVia.DeviceEditor;

namespace Iec104.Client.ModulePages
{
    /// <summary>
    /// The object mappings of a sector: one grid row per SectorMappingBinding.
    /// </summary>
    public class SectorMappingControl : UserControl
    {
        private readonly OnlineControlsManager _onlineControlsMgr = new OnlineControlsManager();

        private readonly ControlUserStatusManager _controlUserStatusMgr;

        private readonly DeviceDataGrid mappingGrid = new DeviceDataGrid { Name = "mappingGrid", Dock = DockStyle.Fill, AllowUserToResizeRows = false };

        public SectorMappingControl(IDeviceEditorFrame deviceEditorFrame)
        {
            this.Controls.Add(this.mappingGrid);

            var deviceAdapter = new DeviceAdapter();
            deviceAdapter.AddDeviceBindType(typeof(SectorMappingBinding));
            // The grid is tied to the project and object of the editor frame it was built for.
            this.mappingGrid.Setup(deviceAdapter, deviceEditorFrame.Editor.ProjectHandle, deviceEditorFrame.Editor.ObjectGuid, false, true, true);

            this._onlineControlsMgr.AddHandler(new OnlineDeviceDataGridHandler(this.mappingGrid));
            // A key made of the object guid and the full type name keeps the stored status apart
            // per object and per control type.
            this._controlUserStatusMgr = new ControlUserStatusManager(deviceEditorFrame.Editor.ObjectGuid, this.GetType().FullName);
            this._controlUserStatusMgr.AddHandler(new DeviceDataGridUserStatusHandler(this.mappingGrid));
        }

        public IList<Control> OnlineModeExcludeList
        {
            // Returns the controls that the online controls manager holds.
            get { return this._onlineControlsMgr.Controls; }
        }

        public void Reload()
        {
            this.mappingGrid.Reload();
            // The status is restored after the grid reloads, so it applies to the freshly loaded
            // grid.
            this._controlUserStatusMgr.RestoreAll();
        }

        public void Save()
        {
            this.mappingGrid.Save();
        }

        public bool CanSelectPosition(long position, int length)
        {
            return this.mappingGrid.CanSelectPosition(position, length);
        }

        public void SelectPosition(long position, int length)
        {
            this.mappingGrid.SelectPosition(position, length);
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return this.mappingGrid.CanExecuteStandardCommand(commandGuid);
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            this.mappingGrid.ExecuteStandardCommand(commandGuid);
        }

        public void UpdateOnlineMode(bool isOnline)
        {
            this._onlineControlsMgr.UpdateOnlineMode(isOnline);
        }
    }
}
