// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TraceObject
{
    public interface ITraceObject : IObject
    {
        IMetaObject MetaObject { get; }

        Guid ApplicationGuid { get; }
    }
}
