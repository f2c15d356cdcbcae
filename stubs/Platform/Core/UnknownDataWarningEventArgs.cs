// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class UnknownDataWarningEventArgs : System.EventArgs
    {
        public UnknownDataWarningEventArgs(int nProjectHandle, System.Guid raiseUnknownDataWarningForObjectGuid)
        {
        }
    }
}
