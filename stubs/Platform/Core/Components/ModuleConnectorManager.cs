// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class ModuleConnectorManager
    {
        public ModuleConnectorManager(object deviceBuilder, PELTELOR.ElreVia.ProfinetIO.GSDML.ISO15745Profile source)
        {
        }
        public string CreateInterfaceName(PELTELOR.ElreVia.ProfinetIO.GSDML.ModuleItemT moduleItem)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.DeviceObject.IBuilderConnector3 CreateConnector(PELTELOR.ElreVia.Core.Components.IBuilderDevice moduleDevice, string iecIntfName, object adapter, System.Collections.Generic.List<PELTELOR.ElreVia.ProfinetIO.GSDML.ModuleItemT> possibleModules)
        {
            throw new System.NotImplementedException();
        }

        public string CreateMainInterfaceName(PELTELOR.ElreVia.ProfinetIO.GSDML.DeviceAccessPointItemT dapItem)
        {
            throw new System.NotImplementedException();
        }
    }
}
