// Stand-in for the platform's IDeviceRightsObject interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IDeviceRightsObject2 : IDeviceRightsObject
    {
    }
}
