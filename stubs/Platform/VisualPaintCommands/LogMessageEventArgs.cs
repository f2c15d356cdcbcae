// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualPaintCommands
{
    public class LogMessageEventArgs : System.EventArgs
    {
        public int ClassId { get; set; }

        public string LogMessage { get; set; }
    }
}
