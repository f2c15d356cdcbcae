// Stand-in for the platform's IDeviceUserManagement interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IDeviceUserManagement3 : IDeviceUserManagement2
    {
    }
}
