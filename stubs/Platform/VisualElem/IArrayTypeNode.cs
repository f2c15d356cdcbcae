// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IArrayTypeNode : ITypeNode
    {
        string Name { get; }

        int UpperBound { get; set; }

        int LowerBound { get; set; }
    }
}
