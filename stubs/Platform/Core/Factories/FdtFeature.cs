// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Factories
{
    public class FdtFeature
    {
        public static object ExportCommand { get; set; }
    }
}
