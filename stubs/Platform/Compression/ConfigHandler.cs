// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Compression
{
    public class ConfigHandler
    {
        public static void RemoveConfigString(PELTELOR.ElreVia.Core.Online.IOnlineDevice10 online, string arg1, string arg2)
        {
            throw new System.NotImplementedException();
        }

        public static void WriteConfigString(PELTELOR.ElreVia.Core.Online.IOnlineDevice10 online, string arg1, string arg2, string stBootApp)
        {
            throw new System.NotImplementedException();
        }
    }
}
