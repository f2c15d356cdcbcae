// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.OnlineHelp
{
    public class RTSExportAttributes
    {
        public static object ATTRIBUTE_M4EXPORT_HIDE { get; set; }

        public static object ATTRIBUTE_M4EXPORT { get; set; }
    }
}
