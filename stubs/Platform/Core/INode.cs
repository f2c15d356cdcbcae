// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface INode : PELTELOR.ElreVia.Core.Objects.IPSNode
    {
        PELTELOR.ElreVia.Core.INode ParentNode { get; }

        object CellValues { get; }

        PELTELOR.ElreVia.Controls.Controls.TreeTableView View { get; }

        System.Collections.IEnumerable GetNodes();

        void EndEdit(int columnIndex, bool arg1);
    }
}
