// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class AxisSystemInterface
    {
        public PELTELOR.ElreVia.Core.AxisSystemConfigClass GetProperties()
        {
            throw new System.NotImplementedException();
        }
    }
}
