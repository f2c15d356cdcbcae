// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.PlugIns;

namespace PELTELOR.ElreVia.Core.OnlineHelp
{
    public interface IVisualElemListNodeItemFactory
    {
        IVisualElemListItem CreateVisualElemListItem();

        IVisualElemListNode CreateVisualElemListNode();
    }
}
