// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class PluginGuids
    {
        public static object SeldelioAC30Common { get; set; }
    }
}
