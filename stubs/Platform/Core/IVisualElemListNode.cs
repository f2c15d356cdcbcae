// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.PlugIns;

namespace PELTELOR.ElreVia.Core
{
    public interface IVisualElemListNode : PELTELOR.ElreVia.Controls.Controls.ITreeTableNode
    {
        IVisualElemListNode ParentNode { get; set; }

        IVisualElemListItem Item { get; set; }

        bool Selected { get; set; }

        void AppendChild(IVisualElemListNode node);
    }
}
