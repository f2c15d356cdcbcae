// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IDeviceManagerBuffer
    {
        IList<Guid> DeviceGuids { get; }
    }
}
