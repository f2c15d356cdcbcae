// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class LogItemExceptionEventArgs : System.EventArgs
    {
        public LogItemExceptionEventArgs(object item, System.Exception ex)
        {
        }
        public bool Cancel { get; set; }

        public System.Exception Exception { get; set; }

        public PELTELOR.ElreVia.Utilities.IItem Item { get; set; }
    }
}
