// The icons an element shows when its folder
// holds none (blank placeholders embedded as "PELTELOR.ElreVia.VisualElemRepository.Resources.*.ico").
using System.Drawing;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    internal static class Common
    {
        internal static class Icons
        {
            internal static Icon VisualElemSmall { get { return Load("VisualElemSmall"); } }

            internal static Icon VisualElemLarge { get { return Load("VisualElemLarge"); } }

            private static Icon Load(string stName)
            {
                using (var stream = typeof(Common).Assembly.GetManifestResourceStream("PELTELOR.ElreVia.VisualElemRepository.Resources." + stName + ".ico"))
                    return new Icon(stream);
            }
        }
    }
}
