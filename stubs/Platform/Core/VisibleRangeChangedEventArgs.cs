// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class VisibleRangeChangedEventArgs : System.EventArgs
    {
        public PELTELOR.ElreVia.Core.INewVisibleRange NewVisibleRange { get; set; }
    }
}
