// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.OnlineHelp
{
    public interface IVisualElemListProvider
    {
        PELTELOR.ElreVia.Core.IVisualElemListNode[] VisualElemListNodes { get; }

        event System.EventHandler VisualElemListUpdate;

        void ChangeSelection(PELTELOR.ElreVia.Core.IVisualElemListNode[] selNodes);
    }
}
