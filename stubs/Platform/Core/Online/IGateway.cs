// Stand-in for the platform's IGateway interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IGateway
    {
        System.Guid GatewayGuid { get; }

        PELTELOR.ElreVia.Core.Online.IGatewayDriver Driver { get; }

        void EndConnect(System.IAsyncResult asyncResult);

        PELTELOR.ElreVia.Core.Online.ITargetDescription[] GetCachedDevices();
    }
}
