// Stand-in for the platform: the tree-table control family (written from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>A check box renderer whose values may also be CheckState.Indeterminate.</summary>
    public class SeveralCheckedStatesTreeTableViewRenderer : CheckBoxTreeTableViewRenderer
    {
        public SeveralCheckedStatesTreeTableViewRenderer()
        {
        }
    }
}
