// Stand-in for the platform (declared from what its callers use).
using System;
using System.IO;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice3 : IOnlineDevice2
    {

        void SharedDisconnect(object ConnectObject);

        ILoggerServiceHandler CreateLoggerServiceHandler();

        void SharedConnect(object ConnectObject);

        IDirectoryFunctionService CreateDirFunctionService();

        IFileUpload CreateFileUpload(Stream file, string stRuntimetFileName);

        void SetDeviceIdentification(IDeviceIdentification ident);
    }
}
