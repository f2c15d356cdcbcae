// Stand-in for the platform's breakpoint event arguments: the position of a data breakpoint that was
// reached; a handler may set a message to show.
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Breakpoints
{
    public class BreakpointEventArgs : OnlineEventArgs
    {
        public BreakpointEventArgs(Guid applicationGuid, ushort uibpArea, int uibpOffset, ushort uibpType)
            : base(applicationGuid)
        {
            AreaDataBP = uibpArea;
            OffsetDataBP = uibpOffset;
        }

        public string Message { get; set; }

        public int OffsetDataBP { get; set; }

        public int AreaDataBP { get; set; }
    }
}
