// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDeviceWrapper : IOnlineDevice
    {
        void Initialize(Guid empty, object iWrap);
    }
}
