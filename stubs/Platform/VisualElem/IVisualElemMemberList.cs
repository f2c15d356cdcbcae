// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElemMemberList : System.Collections.IEnumerable
    {
        int Count { get; }

        IVisualElemMember GetVisualElemMember(int i);

        void Remove(IVisualElemMember member);

        IVisualElemMember this[int j] { get; }
    }
}
