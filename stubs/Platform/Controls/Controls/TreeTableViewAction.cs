// Stand-in for the platform: the tree-table control family (written from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public enum TreeTableViewAction
    {
        Expand,
        Collapse
    }
}
