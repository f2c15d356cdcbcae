// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Ctrl
{
    public class ExtendedTreeTableView : TreeTableView
    {
        public ExtendedTreeTableView()
        {
        }
    }
}
