// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SFCElementEventArgs : System.EventArgs
    {
        public SFCElementEventArgs(PELTELOR.ElreVia.SFCObject.ISFCElement element)
        {
        }
    }
}
