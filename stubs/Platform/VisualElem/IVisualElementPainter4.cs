// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElementPainter4 : PELTELOR.ElreVia.VisualElemRepository.IVisualElementPainter3
    {
    }
}
