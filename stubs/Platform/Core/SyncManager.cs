// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core
{
    public class SyncManager
    {
        public static object[] GetSyncManagersFromDevice(IConnector connector)
        {
            throw new NotImplementedException();
        }

        public static int GetNumberofSyncManagers(IConnector connector)
        {
            throw new NotImplementedException();
        }
    }
}
