// Stand-in for the platform's IOnlineManager interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineManager8 : IOnlineManager7
    {
        PELTELOR.ElreVia.Core.IGatewayConfigEditorFactory GetGatewayConfigEditorFactory(System.Guid driverGuid);

        event PELTELOR.ElreVia.Core.BeforeOfflineBootApplicationEventHandler BeforeOfflineBootApplication;

        event PELTELOR.ElreVia.Core.AfterOfflineBootApplicationEventHandler AfterOfflineBootApplication;

        System.IDisposable SetTemporaryLoginCredentialsContext(PELTELOR.ElreVia.Core.ITemporaryLoginCredentialsContext context);
    }
}
