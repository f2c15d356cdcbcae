// Stand-in for the platform's IOnlineManager interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineManager13 : IOnlineManager12
    {
        PELTELOR.ElreVia.Core.Online.IOnlineDevice CreateOnlineDevice(string stGatewayName, PELTELOR.ElreVia.Core.Online.IDeviceAddress addrDevice, PELTELOR.ElreVia.Core.Device.IDeviceIdentification ident, bool bLookForCustomImplementation);

        event System.EventHandler<PELTELOR.ElreVia.Core.Online.OnlineCancelEventArgs2> BeforeWriteVariables;

        event System.EventHandler<PELTELOR.ElreVia.Core.Online.OnlineCancelEventArgs2> BeforeForceVariables;
    }
}
