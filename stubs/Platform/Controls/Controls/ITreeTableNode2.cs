// Stand-in for the platform: the tree-table control family (written from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>A tree-table node that gives a tooltip per cell.</summary>
    public interface ITreeTableNode2 : ITreeTableNode
    {
        string GetToolTipText(int nColumnIndex);
    }
}
