// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public interface IArchiveVersionInfo
    {
        Version GetTargetVersion(object arg0);
    }
}
