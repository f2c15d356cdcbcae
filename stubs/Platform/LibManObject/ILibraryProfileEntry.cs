// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.LibManObject
{
    public interface ILibraryProfileEntry
    {
        Version CompilerVersion { get; }

        string PlaceholderName { get; }

        string Resolution { get; }

        string GroupName { get; }
    }
}
