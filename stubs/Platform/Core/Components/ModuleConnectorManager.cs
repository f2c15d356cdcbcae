// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.GSDML;

namespace PELTELOR.ElreVia.Core.Components
{
    public class ModuleConnectorManager
    {
        public ModuleConnectorManager(object deviceBuilder, ISO15745Profile source)
        {
        }
        public string CreateInterfaceName(ModuleItemT moduleItem)
        {
            throw new NotImplementedException();
        }

        public IBuilderConnector3 CreateConnector(IBuilderDevice moduleDevice, string iecIntfName, object adapter, List<ModuleItemT> possibleModules)
        {
            throw new NotImplementedException();
        }

        public string CreateMainInterfaceName(DeviceAccessPointItemT dapItem)
        {
            throw new NotImplementedException();
        }
    }
}
