// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProfinetIO.Parameters
{
    public class ModuleParameters
    {
        public static long Id { get; set; }
    }
}
