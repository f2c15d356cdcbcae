// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class CFCRoutingEventArgs : System.EventArgs
    {
        public CFCRoutingEventArgs(int projectHandle, System.Guid objectGuid)
        {
        }
    }
}
