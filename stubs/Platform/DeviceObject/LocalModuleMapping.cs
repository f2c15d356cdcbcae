// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public class LocalModuleMapping
    {
        public LocalModuleMapping(PELTELOR.ElreVia.DeviceObject.IConnector con)
        {
        }
        public void CreateMapping(object value)
        {
            throw new System.NotImplementedException();
        }
    }
}
