// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface INetwork : INWLItem
    {
        string Label { get; set; }

        string Title { get; set; }

        string Comment { get; set; }

        int NetworkItemCount { get; }

        bool OutCommented { get; }

        void AppendTree(object box);

        void SetTree(int networkItemIndex, IBoxTreeAssign arg1);

        object GetItemById(long id);

        IBoxTree GetTree(int j);

        IOperand GetSplitPoint(int j);
    }
}
