// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Utilities
{
    public class J1939Helper
    {
        public static bool IsLocalDevice(object arg0)
        {
            throw new NotImplementedException();
        }

        public static string BuildIecIdentifier(string sName)
        {
            throw new NotImplementedException();
        }

        public static Guid GetIoApplicationGuid(IDeviceObject PLC)
        {
            throw new NotImplementedException();
        }
        public static IDeviceObject GetPLCDevice(object arg0)
        {
            throw new NotImplementedException();
        }

        public static string GetDatabaseFolder()
        {
            throw new NotImplementedException();
        }
    }
}
