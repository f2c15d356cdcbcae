// Stand-in for the platform: the tree-table control family (written from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>A node of a tree-table model: its children, its parent and one value per column.</summary>
    public interface ITreeTableNode
    {
        int ChildCount { get; }

        bool HasChildren { get; }

        ITreeTableNode Parent { get; }

        ITreeTableNode GetChild(int nIndex);

        int GetIndex(ITreeTableNode node);

        object GetValue(int nColumnIndex);

        void SetValue(int nColumnIndex, object value);

        bool IsEditable(int nColumnIndex);

        void SwapChildren(int nIndex1, int nIndex2);
    }
}
