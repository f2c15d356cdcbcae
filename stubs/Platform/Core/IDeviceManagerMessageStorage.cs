// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public interface IDeviceManagerMessageStorage
    {
        void AddMessage(Guid applicationGuid, Guid masterGuid, Guid typeGuid, object error);

        void ClearMessages(Guid applicationGuid, Guid typeGuid);

        void ClearMessages(Guid arg0, Guid hostGuid, Guid typeGuid);
    }
}
