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
    /// Advanced control of CPU Engineering configuration page.
    /// </summary>
    public partial class CpuEngineeringControl : UserControl, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Collects the controls left active while online. Its Controls list is handed out as
        /// OnlineModeExcludeList.
        /// </summary>
        private readonly OnlineControlsManager _onlineControlsMgr = new OnlineControlsManager();
        /// <summary>
        /// Created in the constructor because it needs the editor's object Guid.
        /// </summary>
        private readonly ControlUserStatusManager _controlUserStatusMgr;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="deviceEditorFrame">Frame from where it is possible to get associated objects.</param>
        public CpuEngineeringControl(IDeviceEditorFrame deviceEditorFrame)
        {
            // Must run first, because it creates deviceDataGrid. Every later line uses that field.
            InitializeComponent();

            // Fields are clearer this way.
            var adapter = new DeviceAdapter();
            // This grid shows only rows bound through CpuEngineeringBinding.
            adapter.AddDeviceBindType(typeof(CpuEngineeringBinding));
            int projectHandle = deviceEditorFrame.Editor.ProjectHandle;
            Guid objectGuid = deviceEditorFrame.Editor.ObjectGuid;
            // The project handle and object Guid tie the grid to the device object being edited.
            deviceDataGrid.Setup(adapter, projectHandle, objectGuid);

            // The grid is registered here so that UpdateOnlineMode reaches it.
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
            // The result is "Veltebex.Hadron.chm::/Engineering_Conversion.htm". Invariant culture
            // keeps the text the same on every system locale.
            return string.Format(CultureInfo.InvariantCulture, "{0}::/Engineering_Conversion.htm", chmFileName);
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
            // The user status is restored only after the grid holds the reloaded data.
            deviceDataGrid.Reload();
            _controlUserStatusMgr.RestoreAll();
        }

        /// <summary>
        /// Sava the values.
        /// </summary>
        public void Save()
        {
            // Only grid values are saved. User status is restored on Reload but is not written
            // here.
            deviceDataGrid.Save();
        }

        /// <inheritdoc/>
        public bool CanSelectPosition(long position, int length)
        {
            return deviceDataGrid.CanSelectPosition(position, length);
        }

        /// <inheritdoc/>
        public void SelectPosition(long position, int length)
        {
            deviceDataGrid.SelectPosition(position, length);
        }

        /// <inheritdoc/>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", Justification = "The parameter name is correct.")]
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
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
            // The designer file never assigns components for this control, so the null check is
            // needed.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
