// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElem14 : PELTELOR.ElreVia.Core.Objects.IVisualElem13
    {
        System.Collections.ArrayList UserMgmtAccesRights { get; }

        int ElementId { get; }
    }
}
