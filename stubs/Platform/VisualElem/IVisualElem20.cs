// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElem20 : IVisualElem19
    {
        IVisualElemTransformation Transformation { get; }
    }
}
