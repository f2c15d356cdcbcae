// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice10 : PELTELOR.ElreVia.Core.Online.IOnlineDevice9
    {
        System.Guid DeviceObjectGuid { get; }

        bool IsConnected { get; }

        PELTELOR.ElreVia.Core.Online.IDirectoryFunctionService CreateDirFunctionService();

        PELTELOR.ElreVia.Core.IFileDownload CreateFileDownload(System.IO.Stream file, string stTargetFileName);

        PELTELOR.ElreVia.Core.Online.IServiceReader ExecuteService(PELTELOR.ElreVia.Core.Online.IServiceWriter service);

        PELTELOR.ElreVia.Core.Online.ITaggedServiceWriter CreateService(long lCommandGroup, int nCommand);

        void SharedDisconnect(object owner);

        void ReadApplicationList(out string[] stAppNames, out PELTELOR.ElreVia.Core.Online.ApplicationState[] appStates);

        void SharedConnect(object owner);

        PELTELOR.ElreVia.Core.IFileUpload CreateFileUpload(System.IO.Stream file, string stRuntimetFileName);
    }
}
