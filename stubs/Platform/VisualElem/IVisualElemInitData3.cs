// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElemInitData3 : PELTELOR.ElreVia.Core.IVisualElemInitData2
    {
        int Id { get; }
    }
}
