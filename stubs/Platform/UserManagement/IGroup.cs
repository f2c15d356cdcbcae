// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.UserManagement
{
    public interface IGroup
    {
        string Name { get; }

        IEnumerable<IUser> GetAllUserMembers(bool arg0);
        DeviceGroupFlags Flags { get; }
    }
}
