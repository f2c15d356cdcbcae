// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public class VisualElementChangedEventArgs : System.EventArgs
    {
        public VisualElementChangedEventArgs(object arg0)
        {
        }
    }
}
