// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>A network: a list of items, each a box tree or a split point (a named branch).</summary>
    public interface INetwork : INWLItem
    {
        string Label { get; set; }

        string Title { get; set; }

        string Comment { get; set; }

        int NetworkItemCount { get; }

        bool OutCommented { get; set; }

        void AppendTree(IBoxTree tree);

        void SetTree(int networkItemIndex, IBoxTree tree);
        void InsertTree(int networkItemIndex, IBoxTree tree);
        void RemoveNetworkItem(int networkItemIndex);

        INWLItem GetItemById(long id);

        IBoxTree GetTree(int j);

        IOperand GetSplitPoint(int j);
    }
}
