// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisualElemListNode
    {
        PELTELOR.ElreVia.Core.IVisualElemListNode ParentNode { get; set; }

        PELTELOR.ElreVia.Core.PlugIns.IVisualElemListItem Item { get; set; }

        bool Selected { get; set; }

        void AppendChild(PELTELOR.ElreVia.Core.IVisualElemListNode node);
    }
}
