// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Breakpoints
{
    public interface IBP
    {
        int Length { get; }

        long Position { get; }

        bool IsEnabled { get; }

        Guid ObjectGuid { get; }

        int ProjectHandle { get; }

        Guid ApplicationGuid { get; }

        string[] Tasks { get; }
    }
}
