// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.CFCEditor
{
    public class SelectedPageChangedEventArgs : EventArgs
    {
        public int[] SelectedPageIndices { get; set; }
    }
}
