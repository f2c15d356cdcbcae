// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SyncManager
    {
        public static object[] GetSyncManagersFromDevice(PELTELOR.ElreVia.DeviceObject.IConnector connector)
        {
            throw new System.NotImplementedException();
        }

        public static int GetNumberofSyncManagers(PELTELOR.ElreVia.DeviceObject.IConnector connector)
        {
            throw new System.NotImplementedException();
        }
    }
}
