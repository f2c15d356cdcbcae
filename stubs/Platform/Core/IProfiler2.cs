// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public interface IProfiler2 : IProfiler
    {
        Guid CurrentTaskGuid { get; }
    }
}
