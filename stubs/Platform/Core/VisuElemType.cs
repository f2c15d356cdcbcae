// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class VisuElemType
    {
        public static string VISU_ST_RECTANGLE { get; set; }
    }
}
