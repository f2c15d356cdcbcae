// Stand-in for the platform's page of the PLC's options in the device communication editor: a
// page that shows the device object's name and its communication settings; Reload reads them anew.
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core.Components
{
    public class PLCOptionsPage : UserControl, IEditorPage
    {
        private readonly ListBox _list = new ListBox();

        public PLCOptionsPage()
        {
            _list.Dock = DockStyle.Fill;
            Controls.Add(_list);
        }

        public IDeviceEditorFrame DeviceEditorFrame { get; set; }

        public void Initialize(ICommunicationEditor editor)
        {
            if (editor != null)
                DeviceEditorFrame = editor.DeviceEditorFrame;
        }

        public void Reload()
        {
            _list.Items.Clear();
            IDeviceObject device = DeviceEditorFrame == null ? null : DeviceEditorFrame.GetDeviceObject(false);
            if (device == null || device.CommunicationSettings == null)
                return;
            _list.Items.Add("Gateway: " + device.CommunicationSettings.Gateway);
            _list.Items.Add("Address: " + device.CommunicationSettings.Address);
        }

        public string PageName
        {
            get { return "PLC settings"; }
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
