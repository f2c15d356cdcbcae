using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.OnlineHelp;
using CodeBaseUI.ControlUserStatus;
using CodeBaseUI.OnlineMode;
using System.Windows.Forms;
using CodeBase.DeviceBinding;

namespace Hadron.ModulePages
{
    /// <summary>
    /// Iec61850ServerMappingControl (usercontrol) for device editor shows a DeviceDataGrid.
    /// </summary>
    public partial class Iec61850ServerMappingControl : UserControl
    {
        /// <summary>
        /// Controls the online mode as specified below:
        /// INCLUDES:
        /// DeviceDataGrid.
        /// EXCLUDES:
        /// none.
        /// </summary>
        private readonly OnlineControlsManager _onlineControlsMgr = new OnlineControlsManager();

        /// <summary>
        /// Controls the control user status management.
        /// </summary>
        private readonly ControlUserStatusManager _controlUserStatusMgr;

        /// <summary>
        /// Initializes a new instance of the <see cref="Iec61850ServerMappingControl"/> class.
        /// </summary>
        /// <param name="deviceEditorFrame">Parent reference to refresh device view on error.</param>
        public Iec61850ServerMappingControl(IDeviceEditorFrame deviceEditorFrame)
        {
            // InitializeComponent must run first, because deviceDataGrid is created there and set
            // up below.
            this.InitializeComponent();

            DeviceAdapter deviceAdapter = new DeviceAdapter();
            // The grid only shows rows of the mapping binding type added here.
            deviceAdapter.AddDeviceBindType(typeof(Hadron.Bindings.Iec61850ServerMappingBinding));
            int projectHandle = deviceEditorFrame.Editor.ProjectHandle;
            Guid editorGuid = deviceEditorFrame.Editor.ObjectGuid;
            // The grid is tied to the project handle and the editor object's GUID, both read from
            // the frame's editor.
            this.deviceDataGrid.Setup(deviceAdapter, projectHandle, editorGuid, false, true, true);

            // The grid is the only control that the online manager switches.
            this._onlineControlsMgr.AddHandler(new OnlineDeviceDataGridHandler(this.deviceDataGrid));

            // Control User Status management
            this._controlUserStatusMgr = new ControlUserStatusManager(editorGuid, this.GetType().FullName);
            // Status is keyed by the editor GUID and this type's full name, so renaming or moving
            // the class changes that key.
            this._controlUserStatusMgr.AddHandler(new DeviceDataGridUserStatusHandler(this.deviceDataGrid));
        }

        #region Methods

        /// <summary>
        /// Property for the in
        /// Online mode disabled Controls.
        /// The list contains references to all controls which are to be
        /// disabled if the control is in Online mode.
        /// </summary>
        /// <see cref="IEditorPage.IsOnline"/>
        public IList<Control> OnlineModeExcludeList
        {
            get
            {
                // Holds the controls registered through AddHandler. Here that is only the grid.
                return this._onlineControlsMgr.Controls;
            }
        }

        /// <summary>
        /// Sets whether the page is shown in online or offline mode.
        /// </summary>
        /// <param name="isOnline">If <c>true</c>, online mode is active.</param>
        public void UpdateOnlineMode(bool isOnline)
        {
            // Toggles only the controls registered with the online manager, which here is just the
            // grid.
            this._onlineControlsMgr.UpdateOnlineMode(isOnline);
        }

        /// <summary>
        /// Resets the shown data on every page load.
        /// </summary>
        public void Reload()
        {
            // The grid is reloaded before user status is restored, so the restored status applies
            // to the freshly loaded rows.
            deviceDataGrid.Reload();
            this._controlUserStatusMgr.RestoreAll();
        }

        /// <summary>
        /// Method which is called to save changes.
        /// </summary>
        public void Save()
        {
            // Only the grid contents are saved. User status is not written here.
            this.deviceDataGrid.Save();
        }

        /// <summary>
        /// Determine whether a selection is possible for the given arguments.
        /// </summary>
        /// <param name="position">Start position of the selection.</param>
        /// <param name="length">Length of the selection (in Bytes).</param>
        /// <returns><c>true</c> if a selection is possible</returns>
        /// <see cref="_3S.ElreVia.DeviceEditor.IEditorPage.CanSelect(long,int)"/>
        public bool CanSelectPosition(long position, int length)
        {
            // The answer comes from the grid, which is the only selectable content of this
            // control.
            return this.deviceDataGrid.CanSelectPosition(position, length);
        }

        /// <summary>
        /// Is used to select cell at a specified position in a REF_MARK Text.
        /// </summary>
        /// <param name="position">Start position of the selection.</param>
        /// <param name="length">Length of the selection (in Bytes).</param>
        public void SelectPosition(long position, int length)
        {
            this.deviceDataGrid.SelectPosition(position, length);
        }

        #region Standard Commands

        /// <summary>
        /// Called in order to determine whether a standard command is supported.
        /// </summary>
        /// <param name="commandGuid">The GUID of the standard command.</param>
        /// <returns>True if the standard command is supported.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", Justification = "The parameter name is correct.")]
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // Command support is decided by the grid alone.
            return this.deviceDataGrid.CanExecuteStandardCommand(commandGuid);
        }

        /// <summary>
        /// Called in order to execute a standard command.
        /// </summary>
        /// <param name="commandGuid">The GUID of the standard command.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", Justification = "The parameter name is correct.")]
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            this.deviceDataGrid.ExecuteStandardCommand(commandGuid);
        }

        #endregion

        #endregion
    }
}
