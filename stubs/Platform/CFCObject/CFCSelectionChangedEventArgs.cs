// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CFCObject
{
    public class CFCSelectionChangedEventArgs : EventArgs
    {
        public CFCSelectionChangedEventArgs(long[] selectedItems)
        {
        }
        public IList<object> SelectedItems { get; set; }
    }
}
