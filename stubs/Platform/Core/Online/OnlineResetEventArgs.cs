// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public class OnlineResetEventArgs : System.EventArgs
    {
        public OnlineResetEventArgs(System.Guid applicationGuid, PELTELOR.ElreVia.Core.ResetOption option)
        {
        }
    }
}
