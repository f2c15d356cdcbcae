// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.LibManObject
{
    public interface ICompilerVersionRange
    {
        Version ToVersion { get; }

        Version FromVersion { get; }
    }
}
