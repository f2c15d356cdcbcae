// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IUserManagementTag
    {
        Guid OwnerGuid { get; }
    }
}
