// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CFCObject
{
    /// <summary>The ids of the CFC elements selected in the editor.</summary>
    public class CFCSelectionChangedEventArgs : EventArgs
    {
        public CFCSelectionChangedEventArgs(long[] selectedItems)
        {
            SelectedItems = selectedItems;
        }
        public IList<long> SelectedItems { get; private set; }
    }
}
