// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class UndoEventArgs : System.EventArgs
    {
        public PELTELOR.ElreVia.Core.IAction Action { get; set; }
    }
}
