// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class CAMPoint
    {
        public CAMPoint(double dMasterEnd, double dSlaveEnd, double v, double a, double j, bool arg5, bool arg6, bool arg7, bool arg8, bool arg9)
        {
        }

        public CAMPoint(object x, object y, double dV, int arg3, int arg4)
        {
        }
    }
}
