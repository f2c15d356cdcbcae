using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using CodeBase.DeviceBinding;
using CodeBaseUI.ControlUserStatus;
using CodeBaseUI.OnlineMode;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.OnlineHelp;
using System.Globalization;
using Hadron.Bindings;
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace Hadron.ModulePages
{
    public partial class CpuEventsRoutingControl : UserControl, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Switches the grid's online behaviour through OnlineDeviceDataGridHandler.
        /// </summary>
        private readonly OnlineControlsManager _onlineControlsMgr = new OnlineControlsManager();

        private readonly ControlUserStatusManager _controlUserStatusMgr;

        #region Construction

        /// <summary>
        /// Hosts a DeviceDataGrid bound to CpuEventsRoutingBinding rows of the edited object.
        /// </summary>
        public CpuEventsRoutingControl(IDeviceEditorFrame deviceEditorFrame)
        {
            // This must run first, because DeviceDataGrid is created here and used by everything
            // below.
            this.InitializeComponent();

            DeviceAdapter adapter = new DeviceAdapter(typeof(CpuEventsRoutingBinding));

            IEditor editor = deviceEditorFrame.Editor;
            int projectHandle = editor.ProjectHandle;
            var objectGuid = editor.ObjectGuid;
            DeviceDataGrid.Setup(adapter, projectHandle, objectGuid, false, true, true);

            this._onlineControlsMgr.AddHandler(new OnlineDeviceDataGridHandler(this.DeviceDataGrid));

            // User status is keyed by object guid and page type name, so each object and page
            // restores its own state.
            this._controlUserStatusMgr = new ControlUserStatusManager(objectGuid, this.GetType().FullName);
            this._controlUserStatusMgr.AddHandler(new DeviceDataGridUserStatusHandler(this.DeviceDataGrid));
        }

        #endregion

        public IList<Control> OnlineModeExcludeList => this._onlineControlsMgr.Controls;

        public void UpdateOnlineMode(bool isOnline) => this._onlineControlsMgr.UpdateOnlineMode(isOnline);

        /// <summary>
        /// Returns null because help is provided through GetOnlineHelpUrl.
        /// </summary>
        public string GetOnlineHelpKeyword() => null;

        [SuppressMessage("Microsoft.Design", "CA1055:UriReturnValuesShouldNotBeStrings", Justification = "The return type must be string to match interface implementation.")]
        public string GetOnlineHelpUrl()
        {
            // helpfile name (alias name)
            const string helpFileName = "Veltebex.Hadron.chm";
            // Yields "Veltebex.Hadron.chm::/Events_Routing.htm", which is the same file as
            // OemCustomization.VeltebexHadronHelpFile.
            return string.Format(CultureInfo.InvariantCulture, "{0}::/Events_Routing.htm", helpFileName);
        }

        /// <summary>
        /// Reloads the data in this control.
        /// </summary>
        public void Reload()
        {
            this.DeviceDataGrid.Reload();

            // Runs after the grid reload so the stored user status is applied to the freshly
            // loaded rows.
            this._controlUserStatusMgr.RestoreAll();
        }

        /// <summary>
        /// Saves the data in this control.
        /// </summary>
        public void Save()
        {
            this.DeviceDataGrid.Save();
        }

        /// <summary>
        /// Checks if the specified area can be selected in this module page.
        /// </summary>
        /// <param name="position"> Position of the selection.</param>
        /// <param name="length"> Length of the selection.</param>
        /// <returns> True if the area can be selected, otherwise false.</returns>
        public bool CanSelectPosition(long position, int length)
        {
            // Selection and standard commands are handed straight to the grid.
            return this.DeviceDataGrid.CanSelectPosition(position, length);
        }

        /// <summary>
        /// Selects a specific area in this module page.
        /// </summary>
        /// <param name="position"> Position of the selection.</param>
        /// <param name="length"> Length of the selection.</param>
        public void SelectPosition(long position, int length)
        {
            this.DeviceDataGrid.SelectPosition(position, length);
        }

        /// <summary>
        /// Checks if a standard command can be performed.
        /// </summary>
        /// <param name="commandGuid"> Guid of the standard command.</param>
        /// <returns> True if the command can be executed, otherwise false.</returns>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return this.DeviceDataGrid.CanExecuteStandardCommand(commandGuid);
        }

        /// <summary>
        /// Executes a standard command.
        /// </summary>
        /// <param name="commandGuid"> Guid of standard command.</param>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            this.DeviceDataGrid.ExecuteStandardCommand(commandGuid);
        }
    }
}
