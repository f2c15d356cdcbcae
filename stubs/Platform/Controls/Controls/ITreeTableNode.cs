// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface ITreeTableNode
    {
        int ChildCount { get; }

        ITreeTableNode Parent { get; }

        bool HasChildren { get; }

        ITreeTableNode GetChild(int nIndex);

        int GetIndex(ITreeTableNode node);

        object GetValue(int nColumnIndex);

        void SetValue(int nColumnIndex, object value);

        bool IsEditable(int nColumnIndex);

        void SwapChildren(int nIndex1, int nIndex2);
    }
}
