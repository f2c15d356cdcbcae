// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class LogHandledItemExceptionEventArgs : System.EventArgs
    {
        public LogHandledItemExceptionEventArgs(string stItemName, System.Exception ex)
        {
        }
        public PELTELOR.ElreVia.Utilities.IException Exception { get; set; }

        public object ItemName { get; set; }
    }
}
