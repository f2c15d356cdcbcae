// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ConfigHelper
    {
        public static ushort WriteConfigString(PELTELOR.ElreVia.Core.Online.IOnlineDevice5 onlineDevice5, string arg1, string arg2, string stNewName)
        {
            throw new System.NotImplementedException();
        }

        public static string ReadConfigString(PELTELOR.ElreVia.Core.Online.IOnlineDevice5 onlDev, string arg1, string arg2)
        {
            throw new System.NotImplementedException();
        }
    }
}
