// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class COBIDConflictsForm
    {
        public COBIDConflictsForm(IDeviceObject managerdevice)
        {
        }
        public void ShowDialog(object arg0)
        {
            throw new NotImplementedException();
        }
    }
}
