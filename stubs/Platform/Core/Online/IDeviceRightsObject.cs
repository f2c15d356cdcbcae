// Stand-in for the platform's IDeviceRightsObject interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IDeviceRightsObject
    {
        string Name { get; }

        PELTELOR.ElreVia.Core.Online.IDeviceRightsObject ParentObject { get; }

        PELTELOR.ElreVia.Core.Online.IDeviceRightsObject[] ChildObjects { get; }

        bool GetPermissions(string stGroup, out PELTELOR.ElreVia.Core.Online.DevicePermissions explicitelyAllowedPermissions, out PELTELOR.ElreVia.Core.Online.DevicePermissions explicitelyDeniedPermissions);

        void SetPermissions(string stGroup, PELTELOR.ElreVia.Core.Online.DevicePermissions explicitelyAllowedPermissions, PELTELOR.ElreVia.Core.Online.DevicePermissions explicitelyDeniedPermissions);

        string[] Groups { get; }

        PELTELOR.ElreVia.Core.Online.DevicePermissions AvailablePermissions { get; set; }

        uint ID { get; set; }
    }
}
