// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class NeutralCulture : System.Globalization.CultureInfo
    {
        public NeutralCulture() : base("")
        {
        }
    }
}
