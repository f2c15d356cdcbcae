// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class LibManItemEventArgs : System.EventArgs
    {
        public LibManItemEventArgs(PELTELOR.ElreVia.LibManObject.ILibManItem item)
        {
        }
        public PELTELOR.ElreVia.Utilities.IItem Item { get; set; }
    }
}
