// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class FlagDefinition
    {
        public static object FLAGS_VARIABLE { get; set; }

        public static object FLAGS_VARIABLE_TYPE { get; set; }
    }
}
