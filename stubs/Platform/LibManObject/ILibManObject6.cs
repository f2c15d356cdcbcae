// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LibManObject
{
    public interface ILibManObject6 : ILibManObject5
    {
        IEnumerable<ILibManNode> GetLibraryHierarchy();
    }
}
