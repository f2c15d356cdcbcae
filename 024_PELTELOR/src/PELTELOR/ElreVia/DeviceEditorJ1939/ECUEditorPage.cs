using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditor.Util;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// The general page of a J1939 device (ECU): its preferred address, whether it is the local
    /// device, its NAME and the supervision of the ECU with its life time, bound to the ECU
    /// configuration model that the update handler loads from the connector and saves to it.
    /// </summary>
    public class ECUEditorPage : EditorPageBase, IEditorPageAppearance
    {
        private readonly ECUConfigModel _configModel = new ECUConfigModel();
        private readonly BindingSource _binding = new BindingSource();
        private UpdateHandler _updateHandler;

        public ECUEditorPage()
        {
            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true };
            AddRow(layout, Strings.PreferredAddress, Bound(new NumericUpDown { Maximum = 255 }, "Value", "byAddress", "bAddressCtrlEnabled"));
            AddRow(layout, Strings.LocalDevice, Bound(new CheckBox(), "Checked", "bLocalDevice", "bLocalDeviceCtrlEnabled"));
            AddRow(layout, Strings.ECUName, Bound(new TextBox(), "Text", "ulName", "bNameCtrlEnabled"));
            AddRow(layout, Strings.ECUSupervision, Bound(new CheckBox(), "Checked", "bECUSupervisionEnabled", "bECUSupervisionCheckboxEnabled"));
            AddRow(layout, Strings.LifeTime, Bound(new NumericUpDown { Maximum = uint.MaxValue }, "Value", "uiLifeTime", "bECULifeTimeEnabled"));
            Controls.Add(layout);
        }

        private Control Bound(Control control, string stProperty, string stMember, string stEnabledMember)
        {
            control.DataBindings.Add(new Binding(stProperty, _binding, stMember, true, DataSourceUpdateMode.OnPropertyChanged));
            control.DataBindings.Add(new Binding("Enabled", _binding, stEnabledMember, true, DataSourceUpdateMode.Never));
            return control;
        }

        private static void AddRow(TableLayoutPanel layout, string stLabel, Control control)
        {
            layout.Controls.Add(new Label { Text = stLabel, AutoSize = true });
            layout.Controls.Add(control);
        }

        public override string PageName
        {
            get { return Strings.ECUPageName; }
        }

        public string PageIdentifier
        {
            get { return "ECUEditorPage"; }
        }

        /// <summary>
        /// Ties the page to its connector editor (once, from the editor's first reload).
        /// </summary>
        internal void register(IConnectorEditor editor)
        {
            _updateHandler = new UpdateHandler(editor, _configModel);
            _updateHandler.Reload();
            _binding.DataSource = _configModel;
        }

        internal void unregister()
        {
            if (_updateHandler != null)
                _updateHandler.Dispose();
        }

        public void Reload()
        {
            _updateHandler.Reload();
            _binding.ResetBindings(false);
        }

        public void Save(bool bCommit)
        {
            _updateHandler.Save(bCommit);
        }

        /// <summary>
        /// The model the page shows.
        /// </summary>
        internal ECUConfigModel Model
        {
            get { return _configModel; }
        }
    }
}
