// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    [Flags]
    public enum ProjectSourceFlags
    {
        None = 0,
        /// <summary>The objects stay owned by the source.</summary>
        Temporary = 1,
        /// <summary>The objects taken over are saved to the project.</summary>
        Persistent = 2,
        /// <summary>The source hands its objects on while the project is open.</summary>
        PushesNodes = 4,
    }
}
