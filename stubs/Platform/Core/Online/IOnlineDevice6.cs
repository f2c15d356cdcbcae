// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice6 : PELTELOR.ElreVia.Core.Online.IOnlineDevice5
    {
        void RegisterBootApplication(string applicationName);

        PELTELOR.ElreVia.Core.Online.IDirectoryFunctionService CreateDirFunctionService();
    }
}
