// Stand-in for the platform's FDT view: the page of the device editor of a device that a DTM
// describes (its description's attributes dtmType and dtmProgID), which hosts the DTM's user
// interface. No DTM (a COM component of Windows) runs here; the page shows what the parts add to
// it: the protocol of the channel above the device (from the FDT service factory that matches the
// parent device), the device's bus address as the description factory of that protocol reads,
// checks and writes it, and the additional control of each connector, saved with the editor.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorCANbus.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.FdtCommunicationManager;

namespace PELTELOR.ElreVia.FdtIntegration
{
    public class FdtView : UserControl, IEditorPage
    {
        private readonly IConnectorEditorFrame _frame;
        private readonly IFdtCreateDevDescFactory3 _addressFactory;
        private readonly string _stAddress = string.Empty;
        private readonly TextBox _tbAddress = new TextBox { Width = 200, Anchor = AnchorStyles.Left };
        private readonly List<KeyValuePair<int, IFdtAdditionalControl>> _controls = new List<KeyValuePair<int, IFdtAdditionalControl>>();

        /// <summary>Whether a DTM describes the device.</summary>
        public static bool IsDtmDevice(IDeviceObject device)
        {
            return device.Attributes != null && device.Attributes["dtmType"] != null && device.Attributes["dtmProgID"] != null;
        }

        public FdtView(IConnectorEditorFrame frame, IDeviceObject device)
        {
            _frame = frame;
            string stProtocol = "(none)";
            IMetaObject parent = device.MetaObject == null || device.MetaObject.ParentObjectGuid == Guid.Empty ? null
                : SystemInstances.ObjectMgr.GetObjectToRead(device.MetaObject.ProjectHandle, device.MetaObject.ParentObjectGuid);
            IFdtServiceFactory service = parent == null || !(parent.Object is IDeviceObject) ? null
                : Create<IFdtServiceFactory>().FirstOrDefault(f => f.GetMatch((IDeviceObject)parent.Object));
            if (service != null)
            {
                Guid busCategory;
                string stType;
                service.GetSupportedProtocol(out busCategory, out stProtocol, out stType);
                _addressFactory = Create<IFdtCreateDevDescFactory3>().Where(f => f.GetBusCategory == busCategory).OrderByDescending(f => f.IsPrimaryFactory).FirstOrDefault();
            }
            var grid = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 2 };
            grid.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            grid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            grid.Controls.Add(new Label { Text = "Protocol:", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
            grid.Controls.Add(new Label { Text = stProtocol, AutoSize = true, Anchor = AnchorStyles.Left, Name = "Protocol" }, 1, 0);
            if (_addressFactory != null)
            {
                _stAddress = _addressFactory.GetCurrentBusAddressFromDeviceObject(device.MetaObject.ProjectHandle, device.MetaObject.ObjectGuid);
                _tbAddress.Text = _stAddress;
                grid.Controls.Add(new Label { Text = _addressFactory.BusSpecificAddressName + ":", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 1);
                grid.Controls.Add(_tbAddress, 1, 1);
            }
            var factories = Create<IFdtAdditionalControlFactory>();
            foreach (IConnector connector in device.Connectors)
            {
                var best = factories.Select(f => new { Factory = f, Match = f.GetMatch(device, connector) }).Where(f => f.Match >= 0).OrderByDescending(f => f.Match).FirstOrDefault();
                IFdtAdditionalControl control = best == null ? null : best.Factory.GetAdditionalControl(connector, frame);
                if (control == null)
                    continue;
                _controls.Add(new KeyValuePair<int, IFdtAdditionalControl>(connector.ConnectorId, control));
                Control shown = control.GetControl();
                shown.Dock = DockStyle.Fill;
                Controls.Add(shown);
            }
            Controls.Add(grid);
            AutoScroll = true;
        }

        public string PageName
        {
            get { return "FDT"; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        public Control Control
        {
            get { return this; }
        }

        /// <summary>The additional controls, by the id of their connector.</summary>
        public IList<KeyValuePair<int, IFdtAdditionalControl>> AdditionalControls
        {
            get { return _controls; }
        }

        /// <summary>The bus address as typed.</summary>
        public TextBox BusAddress
        {
            get { return _tbAddress; }
        }

        /// <summary>
        /// Writes a changed bus address (one that the factory refuses is reported and not written)
        /// and the settings of the additional controls into the device to modify.
        /// </summary>
        public void Save()
        {
            if (_addressFactory != null && _tbAddress.Text != _stAddress)
            {
                if (!_addressFactory.ValidateBusAddress(_tbAddress.Text))
                    SystemInstances.MessageService.Error(string.Format("{0} {1} is not valid.", _addressFactory.BusSpecificAddressName, _tbAddress.Text));
                else
                {
                    foreach (IConnector connector in _frame.GetAssociatedDeviceObject(true).Connectors)
                        _addressFactory.SetBusAddressToDeviceObject(connector.HostParameterSet as IParameterSet2, _tbAddress.Text);
                }
            }
            foreach (KeyValuePair<int, IFdtAdditionalControl> control in _controls)
                control.Value.SaveCustomParameter(_frame.GetConnector(control.Key, true), new XmlDocument());
        }

        private static List<T> Create<T>()
        {
            return ComponentManager.Singleton.Types.Where(t => typeof(T).IsAssignableFrom(t) && !t.IsAbstract && TypeGuidAttribute.FromType(t) != null)
                .Select(t => (T)ComponentManager.Singleton.Create(t)).ToList();
        }
    }
}
