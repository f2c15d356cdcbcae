// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public interface ILibraryFilterProvider
    {
        bool DisplayLibrary(int projectHandle, Guid objectGuid, object displayName, bool advanced);
    }
}
