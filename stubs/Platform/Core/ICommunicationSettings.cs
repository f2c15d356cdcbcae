// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public interface ICommunicationSettings
    {
        PELTELOR.ElreVia.Core.Online.IDeviceAddress Address { get; set; }

        Guid Gateway { get; set; }
    }
}
