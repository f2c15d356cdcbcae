// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public interface IDeviceManager3 : IDeviceManager2
    {
        void ChangeActiveChildConnector(int handle, Guid guid, object connectorId);
    }
}
