// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.UserManagement
{
    public interface IGroup
    {
        string Name { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.UserManagement.IUser> GetAllUserMembers(bool arg0);
        PELTELOR.ElreVia.Core.DeviceGroupFlags Flags { get; }
    }
}
