// Stand-in for the platform's IProvideDeviceCredentialsArgs interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IProvideDeviceCredentialsArgs2 : IProvideDeviceCredentialsArgs
    {
    }
}
