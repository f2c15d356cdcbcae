// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IDeviceRightsObject
    {
        IDeviceRightsObject ParentObject { get; }

        IDeviceRightsObject[] ChildObjects { get; }

        string Name { get; }

        bool GetPermissions(string stGroup, out DevicePermissions explicitelyAllowedPermissions, out DevicePermissions explicitelyDeniedPermissions);
        void SetPermissions(string name, DevicePermissions grantedPermissions, DevicePermissions deniedPermissions);
    }
}
