// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class CellEditEventArgs : EventArgs
    {
        public object Value { get; set; }

        public bool CancelEdit { get; set; }

        public PELTELOR.ElreVia.Utilities.ICell Cell { get; set; }
    }
}
