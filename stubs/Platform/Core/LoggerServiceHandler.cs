// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class LoggerServiceHandler
    {
        public LoggerServiceHandler(PELTELOR.ElreVia.Core.Online.IOnlineDevice20 arg0)
        {
        }
    }
}
