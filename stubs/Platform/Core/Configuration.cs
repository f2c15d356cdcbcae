// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class Configuration
    {
        public static PELTELOR.ElreVia.Core.IAvailableConfigurations GetAvailableConfigurations(int projectHandle)
        {
            throw new System.NotImplementedException();
        }

        public object GetDevice(object deviceGuid)
        {
            throw new System.NotImplementedException();
        }

        public System.Collections.IEnumerable GetRacks()
        {
            throw new System.NotImplementedException();
        }

        public static object FindDevice(PELTELOR.ElreVia.Core.Objects.IMetaObject metaObject)
        {
            throw new System.NotImplementedException();
        }
    }
}
