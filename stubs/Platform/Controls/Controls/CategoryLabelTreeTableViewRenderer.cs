// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class CategoryLabelTreeTableViewRenderer
    {
        public static ITreeTableViewRenderer CategoryString { get; set; }
    }
}
