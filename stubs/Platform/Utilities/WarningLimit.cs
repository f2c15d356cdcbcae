// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.Utilities
{
    public class WarningLimit
    {
        public WarningLimit(object bActivateMaxWarning, double arg1, Color arg2)
        {
        }
    }
}
