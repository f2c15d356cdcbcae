// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core.Device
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
