// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Breakpoints
{
    public interface IBP5 : IBP4
    {

        string Data { get; }

        int DataLength { get; }

        string Condition { get; }

        bool IsDataBreakpoint();
    }
}
