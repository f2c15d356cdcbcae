// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElemMemberList : System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.VisualElem.IVisualElemMember>
    {
        int Count { get; }

        PELTELOR.ElreVia.VisualElem.IVisualElemMember GetVisualElemMember(int i);

        void Remove(PELTELOR.ElreVia.VisualElem.IVisualElemMember member);

        PELTELOR.ElreVia.VisualElem.IVisualElemMember this[int j] { get; }
    }
}
