// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.OnlineHelp
{
    public interface IVisualElemListNodeItemFactory
    {
        PELTELOR.ElreVia.Core.PlugIns.IVisualElemListItem CreateVisualElemListItem();

        PELTELOR.ElreVia.Core.IVisualElemListNode CreateVisualElemListNode();
    }
}
