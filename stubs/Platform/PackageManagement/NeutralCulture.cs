// Stand-in for the platform's package interfaces: the culture of the neutral (not localized) texts and files,
// which its callers know by its display name "neutral".
using System.Globalization;

namespace PELTELOR.ElreVia.PackageManagement
{
    public class NeutralCulture : CultureInfo
    {
        public NeutralCulture() : base("")
        {
        }

        public override string DisplayName
        {
            get { return "neutral"; }
        }
    }
}
