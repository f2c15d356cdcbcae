// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class PluginGuids
    {
        public static System.Guid SeldelioAC30Common { get; set; }
    }
}
