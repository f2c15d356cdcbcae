// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class J1939Helper
    {
        public static bool IsLocalDevice(object arg0)
        {
            throw new System.NotImplementedException();
        }

        public static string BuildIecIdentifier(string sName)
        {
            throw new System.NotImplementedException();
        }

        public static System.Guid GetIoApplicationGuid(PELTELOR.ElreVia.DeviceObject.IDeviceObject PLC)
        {
            throw new System.NotImplementedException();
        }
        public static PELTELOR.ElreVia.DeviceObject.IDeviceObject GetPLCDevice(object arg0)
        {
            throw new System.NotImplementedException();
        }

        public static string GetDatabaseFolder()
        {
            throw new System.NotImplementedException();
        }
    }
}
