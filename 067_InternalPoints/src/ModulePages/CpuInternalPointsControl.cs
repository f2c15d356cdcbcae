/*
 * Editor control that shows the CPU internal points bindings of one device object in a data grid.
 * The constructor sets the grid up for the current project and object, then hooks the grid into
 * two managers: one that updates controls when online mode changes, and one that saves and
 * restores the user's grid state for this object and control type. Save, selection and standard
 * command calls pass straight to the grid.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using CodeBase.DeviceBinding;
using CodeBaseUI.ControlUserStatus;
using CodeBaseUI.OnlineMode;
using InternalPoints.Bindings;

namespace InternalPoints.ModulePages
{
    public partial class CpuInternalPointsControl : UserControl, IHasAssociatedOnlineHelpTopic
    {
        private readonly OnlineControlsManager _onlineControlsMgr = new OnlineControlsManager();
        private readonly ControlUserStatusManager _controlUserStatusMgr;

        public CpuInternalPointsControl(IDeviceEditorFrame deviceEditorFrame)
        {
            // Must come first, since it creates deviceDataGrid, which every later step uses.
            this.InitializeComponent();

            DeviceAdapter adapter = new DeviceAdapter();
            // Limits the adapter to the internal points binding type, so the grid loads and edits
            // only those bindings.
            adapter.AddDeviceBindType(typeof(CpuInternalPointsBinding));

            int projectHandle = deviceEditorFrame.Editor.ProjectHandle;
            Guid objectGuid = deviceEditorFrame.Editor.ObjectGuid;
            this.deviceDataGrid.Setup(adapter, projectHandle, objectGuid, false, true, true);
            _onlineControlsMgr.AddHandler(new OnlineDeviceDataGridHandler(this.deviceDataGrid));

            // Keyed by the object's GUID and this control's full type name, so saved user state
            // stays separate for each device object.
            _controlUserStatusMgr = new ControlUserStatusManager(objectGuid, this.GetType().FullName);
            _controlUserStatusMgr.AddHandler(new DeviceDataGridUserStatusHandler(this.deviceDataGrid));
        }

        public IList<Control> OnlineModeExcludeList
        {
            get
            {
                return _onlineControlsMgr.Controls;
            }
        }

        public void UpdateOnlineMode(bool isOnline)
        {
            _onlineControlsMgr.UpdateOnlineMode(isOnline);
        }

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        [SuppressMessage("Microsoft.Design", "CA1055:UriReturnValuesShouldNotBeStrings", Justification = "The return type must be string to match interface implementation.")]
        public string GetOnlineHelpUrl()
        {
            const string CHMPath = "Veltebex.InternalPoints.chm";
            // Gives the help file name followed by "::/Internal_Points.htm"; the invariant culture
            // keeps the result the same under any locale.
            string page = string.Format(CultureInfo.InvariantCulture, "{0}::/Internal_Points.htm", CHMPath);

            return page;
        }

        public void Reload()
        {
            // The grid reloads before the user status is restored, so the restored state is
            // applied to the freshly loaded rows.
            this.deviceDataGrid.Reload();
            _controlUserStatusMgr.RestoreAll();
        }

        public void Save()
        {
            this.deviceDataGrid.Save();
        }

        public bool CanSelectPosition(long position, int length)
        {
            return this.deviceDataGrid.CanSelectPosition(position, length);
        }

        public void SelectPosition(long position, int length)
        {
            this.deviceDataGrid.SelectPosition(position, length);
        }
        
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", Justification = "The parameter name is correct.")]
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return this.deviceDataGrid.CanExecuteStandardCommand(commandGuid);
        }

        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", Justification = "The parameter name is correct.")]
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            this.deviceDataGrid.ExecuteStandardCommand(commandGuid);
        }
    }
}
