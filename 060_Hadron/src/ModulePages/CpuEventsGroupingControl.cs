using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using CodeBase.DeviceBinding;
using CodeBaseUI.ControlUserStatus;
using CodeBaseUI.Loader;
using CodeBaseUI.OnlineMode;
using Hadron.Bindings;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace Hadron.ModulePages
{
    /// <summary>
    /// Advanced control of CPU Events Grouping configuration page.
    /// </summary>
    public partial class CpuEventsGroupingControl : UserControl, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Holds the controls left active while online. Only the grid is added to it.
        /// </summary>
        private readonly OnlineControlsManager _onlineControlsMgr = new OnlineControlsManager();
        /// <summary>
        /// Created in the constructor because it needs the editor's object Guid.
        /// </summary>
        private readonly ControlUserStatusManager _controlUserStatusMgr;

        /// <summary>
        /// Binds the single alarm parameter to its text box and label.
        /// </summary>
        private FormParameterLoader _loader;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="deviceEditorFrame">Frame from where it is possible to get associated objects.</param>
        public CpuEventsGroupingControl(IDeviceEditorFrame deviceEditorFrame)
        {
            // Must run first, because it creates the grid, text box, label and error provider used
            // below.
            InitializeComponent();

            // Fields are clearer this way.
            var adapterAlarm = new DeviceAdapter();
            // Two separate adapters keep each binding type apart. The loader gets only the alarm
            // binding, and the grid gets only the grouping binding.
            adapterAlarm.AddDeviceBindType(typeof(CpuEventsGroupingAlarmBinding));
            var adapterGrid = new DeviceAdapter();
            adapterGrid.AddDeviceBindType(typeof(CpuEventsGroupingBinding));
            int projectHandle = deviceEditorFrame.Editor.ProjectHandle;
            Guid objectGuid = deviceEditorFrame.Editor.ObjectGuid;
            deviceDataGrid.Setup(adapterGrid, projectHandle, objectGuid);

            // Errors found while loading or editing the parameter are reported through
            // errorProvider.
            _loader = new FormParameterLoader(
                adapterAlarm,
                deviceEditorFrame.Editor,
                errorProvider);
            // The key "AlarmExcessiveDelay" links the text box and the label to one parameter.
            _loader.LoadControl("AlarmExcessiveDelay", alarmExcessiveDelayTextBox, alarmExcessiveDelayLabel);

            // Only the grid is registered for online mode. The alarm text box is not added here.
            _onlineControlsMgr.AddHandler(new OnlineDeviceDataGridHandler(deviceDataGrid));

            // The key includes this type's full name, so renaming or moving the class changes the
            // key the manager receives.
            _controlUserStatusMgr = new ControlUserStatusManager(objectGuid, GetType().FullName);
            _controlUserStatusMgr.AddHandler(new DeviceDataGridUserStatusHandler(deviceDataGrid));
        }

        #region IHasAssociatedOnlineHelpTopic members

        /// <inheritdoc/>
        public string GetOnlineHelpKeyword()
        {
            // No keyword is given, so help is reached through GetOnlineHelpUrl only.
            return null;
        }

        /// <inheritdoc/>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1055:UriReturnValuesShouldNotBeStrings", Justification = "The return type must be string to match interface implementation.")]
        public string GetOnlineHelpUrl()
        {
            string chmFileName = "Veltebex.Hadron.chm";
            // The result is "Veltebex.Hadron.chm::/Events_Grouping.htm". Invariant culture keeps
            // the text the same on every system locale.
            return string.Format(CultureInfo.InvariantCulture, "{0}::/Events_Grouping.htm", chmFileName);
        }

        #endregion

        /// <summary>
        /// Gets a list of controls to be excluded from graying while on line.
        /// </summary>
        /// <value>The online mode exclude list.</value>
        public IList<Control> OnlineModeExcludeList
        {
            get
            {
                return _onlineControlsMgr.Controls;
            }
        }

        /// <summary>
        /// Update online mode.
        /// </summary>
        /// <param name="isOnline">If is online.</param>
        public void UpdateOnlineMode(bool isOnline)
        {
            _onlineControlsMgr.UpdateOnlineMode(isOnline);
        }

        /// <summary>
        /// Read the values.
        /// </summary>
        public void Reload()
        {
            // The parameter reloads first, then the grid. The user status is restored only after
            // the grid holds fresh data.
            _loader.Reload();
            deviceDataGrid.Reload();
            _controlUserStatusMgr.RestoreAll();
        }

        /// <summary>
        /// Sava the values.
        /// </summary>
        public void Save()
        {
            // The parameter is saved before the grid.
            _loader.Save(false, false);
            deviceDataGrid.Save();
        }

        /// <inheritdoc/>
        public bool CanSelectPosition(long position, int length)
        {
            // True if either part owns the position. When the loader accepts, the grid is not
            // asked.
            return _loader.CanSelect(position) || deviceDataGrid.CanSelectPosition(position, length);
        }

        /// <inheritdoc/>
        public void SelectPosition(long position, int length)
        {
            // Both parts receive the request. The length is passed to the grid only.
            _loader.Select(position);
            deviceDataGrid.SelectPosition(position, length);
        }

        /// <inheritdoc/>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", Justification = "The parameter name is correct.")]
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // Standard commands are handled by the grid alone.
            return deviceDataGrid.CanExecuteStandardCommand(commandGuid);
        }

        /// <inheritdoc/>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", Justification = "The parameter name is correct.")]
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            deviceDataGrid.ExecuteStandardCommand(commandGuid);
        }

        #region DisposableObject members

        /// <summary>
        /// Release the unmanaged and can free managed objects.
        /// </summary>
        /// <param name="disposing">If Release the managed resources as well.</param>
        protected override void Dispose(bool disposing)
        {
            // components is set by the designer here. Disposing it also disposes errorProvider,
            // which was created inside that container.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
