// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class AutoUpdateMode
    {
        public static object AUTO_UPDATE_MODE_SOURCE { get; set; }
    }
}
