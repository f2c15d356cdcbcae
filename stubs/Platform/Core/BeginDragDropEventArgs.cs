// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class BeginDragDropEventArgs : System.EventArgs
    {
        public PELTELOR.ElreVia.Core.IDataObject DataObject { get; set; }
    }
}
