// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SubModuleDataFactory
    {
        public static PELTELOR.ElreVia.DeviceObject.SubModuleData CreateInstance(PELTELOR.ElreVia.DeviceObject.IConnector con)
        {
            throw new System.NotImplementedException();
        }
    }
}
