// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.NWLObject
{
    public interface INetwork : PELTELOR.ElreVia.NWLObject.INWLItem
    {
        string Label { get; set; }

        string Title { get; set; }

        string Comment { get; set; }

        long Id { get; }

        int NetworkItemCount { get; }

        bool OutCommented { get; }

        void AppendTree(object box);

        void SetTree(int networkItemIndex, PELTELOR.ElreVia.NWLObject.IBoxTreeAssign arg1);

        object GetItemById(long id);

        PELTELOR.ElreVia.NWLObject.IBoxTree GetTree(int j);

        PELTELOR.ElreVia.Core.LanguageModel.IOperand GetSplitPoint(int j);
    }
}
