// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CFCObject
{
    public class CFCSelectionChangedEventArgs : System.EventArgs
    {
        public CFCSelectionChangedEventArgs(long[] selectedItems)
        {
        }
        public System.Collections.Generic.IList<object> SelectedItems { get; set; }
    }
}
