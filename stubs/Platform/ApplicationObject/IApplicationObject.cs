// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ApplicationObject
{
    public interface IApplicationObject
    {
        Guid ApplicationGuid { get; }

        Guid ParentApplicationGuid { get; }

        IMetaObject MetaObject { get; }

        Guid DeviceGuid { get; }
    }
}
