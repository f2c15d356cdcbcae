// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElemCreator3 : IVisualElemCreator2
    {
        IVisualElemEditiorContext EditorContext { get; set; }
    }
}
