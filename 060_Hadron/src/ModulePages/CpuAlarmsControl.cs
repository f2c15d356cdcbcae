using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using PELTELOR.ElreVia.Core.OnlineHelp;
using System.Windows.Forms;
using CodeBase.DeviceBinding;
using PELTELOR.ElreVia.DeviceEditor;
using CodeBaseUI.ControlUserStatus;
using CodeBaseUI.OnlineMode;

namespace Hadron.ModulePages
{
    /// <summary>
    /// CpuAlarmsControl (usercontrol) for device editor shows a DeviceDataGrid.
    /// </summary>
    public partial class CpuAlarmsControl : UserControl, IHasAssociatedOnlineHelpTopic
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
        /// Project handle.
        /// </summary>
        private int _projectHandle;

        /// <summary>
        /// Initializes a new instance of the <see cref="CpuAlarmsControl"/> class.
        /// </summary>
        /// <param name="deviceEditorFrame">Parent reference to refresh device view on error.</param>
        public CpuAlarmsControl(IDeviceEditorFrame deviceEditorFrame)
        {
            // InitializeComponent must run first, because deviceDataGrid is created there and set
            // up below.
            this.InitializeComponent();

            DeviceAdapter deviceAdapter = new DeviceAdapter();
            // The grid only shows rows of the alarms binding type added here.
            deviceAdapter.AddDeviceBindType(typeof(Hadron.Bindings.CpuAlarmsBinding));

            // The project handle is read once from the frame's editor and kept for the life of the
            // control.
            _projectHandle = deviceEditorFrame.Editor.ProjectHandle;

            Guid editorGuid = deviceEditorFrame.Editor.ObjectGuid;
            // The grid is tied to that project handle and to the editor object's GUID.
            this.deviceDataGrid.Setup(deviceAdapter, _projectHandle, editorGuid, false, true, true);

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
        /// Gets the online help keyword.
        /// </summary>
        /// <returns>Returns the online help keyword for this page.</returns>
        public string GetOnlineHelpKeyword()
        {
            // No keyword is given. Help for this page is located only through GetOnlineHelpUrl.
            return null;
        }

        /// <summary>
        /// Gets the online help URL with proper page file to show from chm file.
        /// </summary>
        /// <returns>Returns URL to help.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1055:UriReturnValuesShouldNotBeStrings", Justification = "The return type must be string to match interface implementation.")]
        public string GetOnlineHelpUrl()
        {
                // Bare file name of the help file, with no directory.
                string chmFile = "Veltebex.Hadron.chm";
                // Produces "Veltebex.Hadron.chm::/Alarms.htm", which is the file name, then "::",
                // then the page path inside the file. The invariant culture keeps this string the
                // same under any UI culture.
                return string.Format(CultureInfo.InvariantCulture, "{0}::/Alarms.htm", chmFile);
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

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Dispose lives here and not in the designer file. It releases the designer container
            // before the base class cleans up the child controls.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion
    }
}
