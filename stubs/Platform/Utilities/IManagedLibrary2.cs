// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IManagedLibrary2 : IManagedLibrary
    {

        Guid[] CategoryIds { get; }
    }
}
