// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Breakpoints
{
    public class BPEventArgs : EventArgs
    {
        public BPEventArgs(GenericObject2 bp)
        {
        }
        public IBP Breakpoint { get; set; }
    }
}
