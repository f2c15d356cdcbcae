// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class TValueToStr
    {
        public TValueToStr(System.Func<double, double, string> lTimeToStr)
        {
        }
    }
}
