// Stand-in for the platform's IOnlineDevice interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice2 : IOnlineDevice
    {
        void SharedConnect(object owner);

        System.IAsyncResult BeginSharedConnect(object owner, System.AsyncCallback callback, object state);

        void EndSharedConnect(System.IAsyncResult asyncResult);

        System.IAsyncResult BeginSharedDisconnect(object owner, System.AsyncCallback callback, object state);

        void EndSharedDisconnect(System.IAsyncResult asyncResult);

        void SharedDisconnect(object owner);

        bool HasProperty(PELTELOR.ElreVia.Core.TargetProperties tarp);

        PELTELOR.ElreVia.Core.Online.IDirectoryFunctionService CreateDirFunctionService();

        PELTELOR.ElreVia.Core.Online.ILoggerServiceHandler CreateLoggerServiceHandler();

        void SetDeviceIdentification(PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceId);

        System.Guid GetGatewayInUse();

        PELTELOR.ElreVia.Core.Online.IDeviceAddress GetDeviceAddressInUse();

        void AddMonitoringExpression(PELTELOR.ElreVia.Core.Online.IMonitoringExpression monexp);

        void RemoveMonitoringExpression(PELTELOR.ElreVia.Core.Online.IMonitoringExpression monexp);

        PELTELOR.ElreVia.Core.Online.IServiceReader ExecuteServiceSyncronously(PELTELOR.ElreVia.Core.Online.IServiceWriter serviceWriter, System.TimeSpan timeout);

        PELTELOR.ElreVia.Core.Online.IDeviceUserManagement CreateUserManagement();

        PELTELOR.ElreVia.Core.Online.IDeviceRightsManagement CreateRightsManagement();
    }
}
