// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class NetworkEventArgs2 : System.EventArgs
    {
        public NetworkEventArgs2(object arg0, long id, int i, object insert)
        {
        }
    }
}
