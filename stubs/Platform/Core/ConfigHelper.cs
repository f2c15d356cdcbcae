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

        public static string ReadConfigString(IOnlineDevice5 onlDev, string arg1, string arg2)
        {
            throw new NotImplementedException();
        }
    }
}
