// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class LocalModuleMapping
    {
        public LocalModuleMapping(IConnector con)
        {
        }
        public void CreateMapping(object value)
        {
            throw new NotImplementedException();
        }
    }
}
