// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface ICustomOnlineDevice : IOnlineDevice
    {
        void Initialize(Guid empty);
    }
}
