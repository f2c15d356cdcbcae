// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.ProjectInfoObject;

namespace PELTELOR.ElreVia.LibManObject
{
    public interface IManagedLibrary
    {
        string DisplayName { get; }

        IProjectInfoObject ProjectInfo { get; }

        string Company { get; }

        Version Version { get; }

        string Title { get; }

        string[] Dependencies { get; }
    }
}
