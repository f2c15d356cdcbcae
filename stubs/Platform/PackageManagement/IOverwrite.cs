// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IOverwrite
    {
        OverwriteOption Option { get; }

        Version Version { get; }
    }
}
