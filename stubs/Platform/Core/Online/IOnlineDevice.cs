// Stand-in for the platform's IOnlineDevice interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice
    {
        void Connect();

        System.IAsyncResult BeginConnect(System.AsyncCallback callback, object state);

        void EndConnect(System.IAsyncResult asyncResult);

        void Disconnect();

        System.IAsyncResult BeginDisconnect(System.AsyncCallback callback, object state);

        void EndDisconnect(System.IAsyncResult asyncResult);

        bool IsConnected { get; }

        PELTELOR.ElreVia.Core.Online.ITaggedServiceWriter CreateService(long lCommandGroup, int nCommand);

        PELTELOR.ElreVia.Core.Online.ITaggedServiceWriter CreateService(long lCommandGroup, int nCommand, int nProtocolId);

        PELTELOR.ElreVia.Core.Online.ICustomServiceWriter CreateCustomService(long lCommandGroup, int nCommand, int nProtocolId);

        PELTELOR.ElreVia.Core.Online.IServiceReader ExecuteService(PELTELOR.ElreVia.Core.Online.IServiceWriter service);

        System.IAsyncResult BeginExecuteService(PELTELOR.ElreVia.Core.Online.IServiceWriter service, System.AsyncCallback callback, object state);

        PELTELOR.ElreVia.Core.Online.IServiceReader EndExecuteService(System.IAsyncResult asyncResult);

        void GetServiceStatus(System.IAsyncResult asyncres, out int nStatus, out byte byScalingFactor, out int nItemsComplete, out int nTotalItems);

        string[] ReadApplicationList(int nStartIndex, int nMaxCount);

        string[] ReadApplicationList();

        void DeleteApplication(string stApplication);

        int SessionId { get; }

        event PELTELOR.ElreVia.Core.BeforeDeviceLoginEventHandler BeforeDeviceLogin;

        event PELTELOR.ElreVia.Core.Online.AfterDeviceLoginEventHandler AfterDeviceLogin;

        event PELTELOR.ElreVia.Core.BeforeDeviceLogoutEventHandler BeforeDeviceLogout;

        event PELTELOR.ElreVia.Core.Online.AfterDeviceLogoutEventHandler AfterDeviceLogout;

        PELTELOR.ElreVia.Core.Online.IOnlineVarRef[] PreparedVarRefs { get; }

        void WriteVariables(PELTELOR.ElreVia.Core.Online.IOnlineVarRef[] ovrs);

        PELTELOR.ElreVia.Core.Online.IFileDownload CreateFileDownload(System.IO.Stream file, string stTargetFileName);

        PELTELOR.ElreVia.Core.Online.IFileUpload CreateFileUpload(System.IO.Stream file, string stRuntimetFileName);

        void ReadApplicationList(out string[] names, out PELTELOR.ElreVia.Core.Online.ApplicationState[] states);
    }
}
