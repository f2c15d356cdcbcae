// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ApplicationObject
{
    public interface IApplicationObject : IObject
    {
        Guid ApplicationGuid { get; }

        Guid ParentApplicationGuid { get; }

        Guid DeviceGuid { get; }
    }
}
