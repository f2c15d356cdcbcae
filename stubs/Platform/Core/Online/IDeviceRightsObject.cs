// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IDeviceRightsObject
    {
        PELTELOR.ElreVia.Core.Online.IDeviceRightsObject ParentObject { get; }

        PELTELOR.ElreVia.Core.Online.IDeviceRightsObject[] ChildObjects { get; }

        string Name { get; }

        bool GetPermissions(string stGroup, out PELTELOR.ElreVia.Core.Online.DevicePermissions explicitelyAllowedPermissions, out PELTELOR.ElreVia.Core.Online.DevicePermissions explicitelyDeniedPermissions);
        void SetPermissions(string name, PELTELOR.ElreVia.Core.Online.DevicePermissions grantedPermissions, PELTELOR.ElreVia.Core.Online.DevicePermissions deniedPermissions);
    }
}
