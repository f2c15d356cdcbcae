// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IPointerTypeNode : ITypeNode
    {
        string Name { get; }
    }
}
