// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CFCEditor
{
    public class SelectedPageChangedEventArgs : System.EventArgs
    {
        public object SelectedPageIndices { get; set; }
    }
}
