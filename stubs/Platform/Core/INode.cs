// Stand-in for the platform (declared from what its callers use).
using System.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public interface INode : IPSNode
    {

        object CellValues { get; }

        TreeTableView View { get; }

        void EndEdit(int columnIndex, bool arg1);
    }
}
