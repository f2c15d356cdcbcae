// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class GfxCellTextChangedEventArgs : EventArgs
    {
        public string OldText { get; set; }

        public object NewText { get; set; }
    }
}
