// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Breakpoints
{
    public interface IBP5 : IBP4
    {
        int Length { get; }

        long Position { get; }

        Guid ObjectGuid { get; }

        int ProjectHandle { get; }

        string Data { get; }

        int DataLength { get; }

        bool IsEnabled { get; }

        string Condition { get; }

        bool IsDataBreakpoint();
    }
}
