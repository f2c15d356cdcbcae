// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ElreViaDeviceHelper
    {
        public static object GetCpuDevice(int projectHandle)
        {
            throw new System.NotImplementedException();
        }

        public static System.Collections.IEnumerable GetDevicesByCategory(int projectHandle, int powerSupplyCategory)
        {
            throw new System.NotImplementedException();
        }
    }
}
