// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Utilities
{
    public class TValueToStr
    {
        public TValueToStr(Func<double, double, string> lTimeToStr)
        {
        }
    }
}
