// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class VisuEnumVerticalAlignment
    {
        public static object va_Bottom { get; set; }
    }
}
