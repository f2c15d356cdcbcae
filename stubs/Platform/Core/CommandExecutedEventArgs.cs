// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class CommandExecutedEventArgs : System.EventArgs
    {
        public bool ExcecutionCancelled { get; set; }

        public System.Guid CommandGuid { get; set; }
    }
}
