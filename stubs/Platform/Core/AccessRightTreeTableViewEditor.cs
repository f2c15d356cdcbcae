// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Core
{
    public class AccessRightTreeTableViewEditor
    {
        public static ITreeTableViewEditor Singleton { get; set; }
    }
}
