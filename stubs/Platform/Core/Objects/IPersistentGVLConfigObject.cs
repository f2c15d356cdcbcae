// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IPersistentGVLConfigObject : IObject
    {
        int StaticAreaSize { get; }

        IEnumerable<Guid> ApplicationGuids { get; }

        bool CheckSegments(out string message);

        IPersistentGVLConfigMemorySegment GetApplicationConfiguration(Guid guid);

        void RemoveApplicationConfiguration(Guid missingApp);
    }
}
