// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ISVObjectStreamEntry
    {
        object Path { get; }

        Guid ParentSVNodeGuid { get; }

        bool IsRoot { get; }
    }
}
