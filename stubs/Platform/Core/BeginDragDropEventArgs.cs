// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class BeginDragDropEventArgs : EventArgs
    {
        public System.Windows.Forms.IDataObject DataObject { get; set; }
    }
}
