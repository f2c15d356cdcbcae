// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElemCreator3 : PELTELOR.ElreVia.VisualElem.IVisualElemCreator2
    {
        PELTELOR.ElreVia.VisualElem.IVisualElemEditiorContext EditorContext { get; set; }
    }
}
