// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class LogItemEventArgs : System.EventArgs
    {
        public LogItemEventArgs(object item, string stCurrentTargetProfile)
        {
        }
        public object CurrentTargetProfile { get; set; }

        public PELTELOR.ElreVia.Utilities.IItem Item { get; set; }
    }
}
