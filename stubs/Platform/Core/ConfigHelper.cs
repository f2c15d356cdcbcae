// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public class ConfigHelper
    {
        public static ushort WriteConfigString(IOnlineDevice5 onlineDevice5, string arg1, string arg2, string stNewName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// A setting of the device's configuration: the node name (SysTarget/NodeName) from the device's
        /// target identification; the device stand-ins hold no other settings (null).
        /// </summary>
        public static string ReadConfigString(IOnlineDevice5 onlDev, string arg1, string arg2)
        {
            IOnlineDevice8 device = onlDev as IOnlineDevice8;
            if (device == null || arg1 != "SysTarget" || arg2 != "NodeName")
                return null;
            string stDeviceName, stVendorName, stNodeName;
            device.GetTargetIdent(out stDeviceName, out stVendorName, out stNodeName);
            return string.IsNullOrEmpty(stNodeName) ? null : stNodeName;
        }
    }
}
