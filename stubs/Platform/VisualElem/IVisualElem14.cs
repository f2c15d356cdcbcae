// Stand-in for the platform (declared from what its callers use).
using System.Collections;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElem14 : IVisualElem13
    {
        ArrayList UserMgmtAccesRights { get; }

        int ElementId { get; }
    }
}
