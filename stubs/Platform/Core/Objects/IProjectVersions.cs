// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IProjectVersions
    {
        bool TryGetValue(int projectHandle, out Version version);
    }
}
