// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplicationObject
    {
        Guid DeviceGuid { get; }

        Guid ParentApplicationGuid { get; }

        Guid ApplicationGuid { get; }

        string Name { get; }
    }
}
