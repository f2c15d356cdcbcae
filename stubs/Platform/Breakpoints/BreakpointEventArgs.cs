// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Breakpoints
{
    public class BreakpointEventArgs : EventArgs
    {
        public BreakpointEventArgs(Guid applicationGuid, ushort uibpArea, int uibpOffset, ushort uibpType)
        {
        }
        public string Message { get; set; }

        public int OffsetDataBP { get; set; }

        public int AreaDataBP { get; set; }
    }
}
