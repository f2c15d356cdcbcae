// Stand-in for the platform's package interfaces: the culture of the neutral (not localized) texts and files.
using System.Globalization;

namespace PELTELOR.ElreVia.PackageManagement
{
    public class NeutralCulture : CultureInfo
    {
        public NeutralCulture() : base("")
        {
        }
    }
}
