// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections;

namespace PELTELOR.ElreVia.Core
{
    public class RackDataBase
    {
        public bool HasConnectedDevices { get; set; }

        public IEnumerable GetDeviceList()
        {
            throw new NotImplementedException();
        }
    }
}
