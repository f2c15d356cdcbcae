// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core
{
    public interface IProfilingInfoNode
    {
        bool Active { get; set; }

        bool Coverage { get; set; }

        string Name { get; }

        IEnumerable<IProfilingInfoNode> Children { get; }
    }
}
