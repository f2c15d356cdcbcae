// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.OnlineCommands
{
    public class LoginServiceEventArgs : System.EventArgs
    {
        public System.Collections.Generic.IEnumerable<System.Guid> ApplicationObjectGuids { get; set; }
    }
}
