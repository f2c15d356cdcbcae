// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Controls.Controls
{
    public delegate void TreeTableViewDragEventHandler(object sender, TreeTableViewDragEventArgs e);
}
