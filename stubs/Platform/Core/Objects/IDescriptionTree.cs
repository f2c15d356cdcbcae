// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IDescriptionTree
    {
        IEnumerable<ITypeNode> TypeNodes { get; }
    }
}
