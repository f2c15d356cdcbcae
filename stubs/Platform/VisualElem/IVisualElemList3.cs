// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElemList3 : PELTELOR.ElreVia.VisualElem.IVisualElemList2
    {
        PELTELOR.ElreVia.Core.IBackgroundSettings Background { get; }
    }
}
