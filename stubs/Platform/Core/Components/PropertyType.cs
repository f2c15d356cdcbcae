// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class PropertyType
    {
        public static object ConfigVariable { get; set; }

        public static object ConfigVariableGroup { get; set; }

        public static object ConfigVariableEnum { get; set; }
    }
}
