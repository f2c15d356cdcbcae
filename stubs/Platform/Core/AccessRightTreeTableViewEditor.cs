// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class AccessRightTreeTableViewEditor
    {
        public static PELTELOR.ElreVia.Controls.Controls.ITreeTableViewEditor Singleton { get; set; }
    }
}
