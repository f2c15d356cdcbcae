// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public class OnlineMessage
    {
        public OnlineMessage(object errGwClientDllInvalid, object error)
        {
        }
    }
}
