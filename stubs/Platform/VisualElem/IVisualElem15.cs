// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElem15 : IVisualElem14
    {
        bool FirstSelected { get; set; }
    }
}
