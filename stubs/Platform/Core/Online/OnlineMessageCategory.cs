// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public class OnlineMessageCategory
    {
        public static object Singleton { get; set; }
    }
}
