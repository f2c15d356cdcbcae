// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class LogItemInfoEventArgs : System.EventArgs
    {
        public LogItemInfoEventArgs(object item, string stCurrentTargetProfile, string stPattern, object[] args)
        {
        }
        public object Args { get; set; }

        public string Pattern { get; set; }

        public PELTELOR.ElreVia.Utilities.IItem Item { get; set; }
    }
}
