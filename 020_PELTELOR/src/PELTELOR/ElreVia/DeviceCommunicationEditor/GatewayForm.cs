using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// The dialog that adds or edits a gateway: its name and driver (the driver's parameters are
    /// the gateway's own when editing, else the driver's defaults). On OK with a network model it
    /// adds the gateway (or changes the edited one) through the model, so through the online manager.
    /// </summary>
    public class GatewayForm : Form
    {
        /// <summary>The guid of the gateway's TCP/IP driver (the default configuration editor gives its hints for it; no driver of the stand-in has it).</summary>
        public static readonly Guid GUID_DRIVER_TCP = new Guid("{2E1E1E49-5D8D-4E5E-B0F0-C8F5A3C9D7E1}");

        readonly TextBox _tbName = new TextBox { Dock = DockStyle.Top };
        readonly ComboBox _cbDriver = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        NetworkModel _networkModel;
        GatewayNetworkNode _editedNode;

        public GatewayForm()
        {
            OkCancelDialog.Layout(this, "Gateway", 110, _cbDriver, _tbName);
            _cbDriver.DisplayMember = "Name";
            try
            {
                foreach (IGatewayDriver driver in APEnvironment.OnlineMgr.GetGatewayDrivers())
                    _cbDriver.Items.Add(driver);
            }
            catch { }
            if (_cbDriver.Items.Count > 0)
                _cbDriver.SelectedIndex = 0;
            _tbName.Text = "Gateway";
        }

        /// <summary>The gateway's name as given.</summary>
        public string GatewayName
        {
            get { return _tbName.Text; }
            set { _tbName.Text = value; }
        }

        /// <summary>The chosen driver and its parameters.</summary>
        public IGatewayDriverItem GatewayDriverItem
        {
            get
            {
                IGatewayDriver driver = _cbDriver.SelectedItem as IGatewayDriver;
                if (driver == null)
                    return null;
                IGatewayParams parameters = _editedNode != null && _editedNode.Gateway.DriverGuid == driver.DriverGuid
                    ? _editedNode.Gateway.DriverParameters : driver.CreateParams();
                return new DriverItem(driver, parameters);
            }
            set
            {
                if (value == null)
                    return;
                object item = _cbDriver.Items.Cast<IGatewayDriver>().FirstOrDefault(d => d.DriverGuid == value.Driver.DriverGuid);
                if (item != null)
                    _cbDriver.SelectedItem = item;
            }
        }

        /// <summary>The gateway's node in the network model after OK (the added or the edited one).</summary>
        public NetworkNode GatewayNetworkNode { get; set; }

        /// <summary>The driver of the given guid is selected (when the online manager has it).</summary>
        internal Guid DriverGuid
        {
            get { IGatewayDriver driver = _cbDriver.SelectedItem as IGatewayDriver; return driver == null ? Guid.Empty : driver.DriverGuid; }
            set
            {
                object item = _cbDriver.Items.Cast<IGatewayDriver>().FirstOrDefault(d => d.DriverGuid == value);
                if (item != null)
                    _cbDriver.SelectedItem = item;
            }
        }

        public DialogResult ShowDialog(object owner)
        {
            IWin32Window window = owner as IWin32Window;
            return window != null ? base.ShowDialog(window) : base.ShowDialog();
        }

        /// <summary>The model the gateway goes to and the gateway edited (null to add one).</summary>
        public void Initialize(AbstractTreeTableModel networkModel, GatewayNetworkNode gatewayNode)
        {
            _networkModel = networkModel as NetworkModel;
            _editedNode = gatewayNode;
            if (gatewayNode != null)
            {
                GatewayName = gatewayNode.Gateway.Name;
                DriverGuid = gatewayNode.Gateway.DriverGuid;
                Text = "Edit Gateway";
            }
            else
            {
                Text = "Add Gateway";
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (e.Cancel || DialogResult != DialogResult.OK)
                return;
            IGatewayDriverItem item = GatewayDriverItem;
            if (string.IsNullOrWhiteSpace(GatewayName) || item == null)
            {
                e.Cancel = true;
                return;
            }
            if (_networkModel == null)
                return;
            try
            {
                GatewayNetworkNode = _editedNode != null
                    ? _networkModel.ChangeGateway(_editedNode, GatewayName, item.Driver.DriverGuid, item.Params)
                    : _networkModel.AddGateway(GatewayName, item.Driver.DriverGuid, item.Params);
            }
            catch (Exception exc)
            {
                APEnvironment.MessageService.Error(exc.Message, "Error_AddGateway");
                e.Cancel = true;
            }
        }

        /// <summary>A gateway driver with the parameters chosen.</summary>
        class DriverItem : IGatewayDriverItem, IDriver
        {
            readonly IGatewayDriver _driver;

            public DriverItem(IGatewayDriver driver, IGatewayParams parameters)
            {
                _driver = driver;
                Params = parameters;
            }

            public IGatewayParams Params { get; private set; }
            public IDriver Driver { get { return this; } }
            public Guid DriverGuid { get { return _driver.DriverGuid; } }
            public int MinPingInterval { get { return _driver.MinPingInterval; } }
            public IGatewayParamDescription[] GetParameterDescriptions() { return _driver.GetParameterDescriptions(); }
            public IDeviceAddress CreateDeviceAddress() { return _driver.CreateDeviceAddress(); }
            public IDeviceAddress CreateDeviceAddress(object stSystemAddress) { return _driver.CreateDeviceAddress(stSystemAddress); }
            public override string ToString() { return _driver.Name; }
        }
    }
}
