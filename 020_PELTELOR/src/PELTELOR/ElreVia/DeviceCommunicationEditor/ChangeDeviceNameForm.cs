// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig;
using PELTELOR.ElreVia.OnlineUI.GatewayTree;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    public class ChangeDeviceNameForm
    {
        public ChangeDeviceNameForm()
        {
        }
        public NetworkNode NetworkNode { get; set; }

        public string NewName { get; set; }

        public DialogResult ShowDialog(object arg0)
        {
            throw new NotImplementedException();
        }

        public void Initialize(object stOldDeviceName)
        {
            throw new NotImplementedException();
        }
    }
}
