// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core.Device
{
    public class DeviceRepositoryDetailsDialog
    {
        public DeviceRepositoryDetailsDialog()
        {
        }
        public void ShowDialog(Form arg0)
        {
            throw new NotImplementedException();
        }

        public void Initialize(IDeviceDescription description, bool arg1)
        {
            throw new NotImplementedException();
        }
    }
}
