// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core.Online
{
    public class ConfigHandler
    {
        /// <summary>
        /// Every method of this stub throws NotImplementedException, so any call to it fails.
        /// </summary>
        public static void RemoveConfigString(IOnlineDevice10 online, string arg1, string arg2)
        {
            throw new NotImplementedException();
        }

        public static string ReadConfigString(IOnlineDevice online, string stSection, string stKey)
        {
            throw new NotImplementedException();
        }

        public static void WriteConfigString(IOnlineDevice10 online, string arg1, string arg2, string stBootApp)
        {
            throw new NotImplementedException();
        }
    }
}
