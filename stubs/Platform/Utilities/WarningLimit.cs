// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class WarningLimit
    {
        public WarningLimit(object bActivateMaxWarning, double arg1, System.Drawing.Color arg2)
        {
        }
    }
}
