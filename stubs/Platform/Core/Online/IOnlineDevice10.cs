// Stand-in for the platform (declared from what its callers use).
using System;
using System.IO;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice10 : IOnlineDevice9
    {
        Guid DeviceObjectGuid { get; }

        bool IsConnected { get; }

        IDirectoryFunctionService CreateDirFunctionService();

        IFileDownload CreateFileDownload(Stream file, string stTargetFileName);

        IServiceReader ExecuteService(IServiceWriter service);

        ITaggedServiceWriter CreateService(long lCommandGroup, int nCommand);

        void SharedDisconnect(object owner);

        void ReadApplicationList(out string[] stAppNames, out ApplicationState[] appStates);

        void SharedConnect(object owner);

        IFileUpload CreateFileUpload(Stream file, string stRuntimetFileName);
    }
}
