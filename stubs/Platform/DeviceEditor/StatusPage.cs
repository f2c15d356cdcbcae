// Stand-in for the platform's status page of the device editor: it shows the additional control that
// a part's factory (IStatusPageAdditionalControlFactory) gives for a connector of the device that it
// matches, told its connector and the editor's frame.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditor
{
    public class StatusPage : UserControl, IEditorPage
    {
        private readonly List<IStatusPageAdditionalControl> _controls = new List<IStatusPageAdditionalControl>();

        public StatusPage(IConnectorEditorFrame frame, IDeviceObject device, IList<IStatusPageAdditionalControlFactory> factories)
        {
            foreach (IConnector connector in device.Connectors)
            {
                foreach (IStatusPageAdditionalControlFactory factory in factories.Where(f => f.GetMatch(device, connector)))
                {
                    IStatusPageAdditionalControl control = factory.GetAddtionalControl(device, connector);
                    if (control == null)
                        continue;
                    control.ConnectorId = connector.ConnectorId;
                    control.ConnectorEditorFrame = frame;
                    _controls.Add(control);
                }
            }
            foreach (IStatusPageAdditionalControl control in _controls)
            {
                Control shown = control.GetControl();
                shown.Dock = _controls.Count == 1 ? DockStyle.Fill : DockStyle.Top;
                Controls.Add(shown);
                shown.BringToFront();
            }
            AutoScroll = true;
        }

        /// <summary>The additional controls that the factories gave.</summary>
        public IList<IStatusPageAdditionalControl> AdditionalControls
        {
            get { return _controls; }
        }

        public string PageName
        {
            get { return "Status"; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        public Control Control
        {
            get { return this; }
        }
    }
}
