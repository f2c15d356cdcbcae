// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Utilities
{
    public class WizardForm
    {
        public WizardForm(object arg0)
        {
        }
        public ILibSelector LibSelector { get; set; }

        public IDeviceDescription DeviceDescription { get; set; }

        public DialogResult ShowDialog(IWin32Window frameForm)
        {
            throw new NotImplementedException();
        }
    }
}
