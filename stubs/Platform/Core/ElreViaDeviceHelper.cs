// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections;

namespace PELTELOR.ElreVia.Core
{
    public class ElreViaDeviceHelper
    {
        public static object GetCpuDevice(int projectHandle)
        {
            throw new NotImplementedException();
        }

        public static IEnumerable GetDevicesByCategory(int projectHandle, int powerSupplyCategory)
        {
            throw new NotImplementedException();
        }
    }
}
