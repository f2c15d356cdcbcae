// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Breakpoints
{
    public class BPEventArgs : EventArgs
    {
        public BPEventArgs(IBP bp)
        {
            Breakpoint = bp;
        }
        public IBP Breakpoint { get; set; }
    }
}
