// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core
{
    public class SubModuleDataFactory
    {
        public static SubModuleData CreateInstance(IConnector con)
        {
            throw new NotImplementedException();
        }
    }
}
