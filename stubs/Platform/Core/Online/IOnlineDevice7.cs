// Stand-in for the platform's IOnlineDevice interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice7 : IOnlineDevice6
    {
        PELTELOR.ElreVia.Core.Online.IPLCShellServiceHandler CreatePLCShellServiceHandler();

        System.Guid DeviceObjectGuid { get; }
    }
}
