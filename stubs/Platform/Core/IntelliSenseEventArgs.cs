// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class IntelliSenseEventArgs : System.EventArgs
    {
        public PELTELOR.ElreVia.Core.ISelectedItem SelectedItem { get; set; }
    }
}
