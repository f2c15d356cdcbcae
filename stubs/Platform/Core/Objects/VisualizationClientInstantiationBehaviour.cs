// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class VisualizationClientInstantiationBehaviour
    {
        public static object ic_FileInstance { get; set; }

        public static object ic_NoInstance { get; set; }
    }
}
