// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core
{
    public interface INavigatorDragData
    {
        int SourceProjectHandle { get; }

        IEnumerable<Guid> ObjectGuids { get; }

        int SourceProcessHandle { get; }
    }
}
