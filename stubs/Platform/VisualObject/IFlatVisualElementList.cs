// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualObject
{
    public interface IFlatVisualElementList : System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.VisualElem.IVisualElem>
    {
        int Count { get; }

        void Initialize(object visualElemList);

        PELTELOR.ElreVia.VisualElem.IVisualElem this[int index] { get; }
    }
}
