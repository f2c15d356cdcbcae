// Stand-in for the platform (declared from what its callers use): names of visual elements as the
// element repository lists them.
namespace PELTELOR.ElreVia.VisualElemRepository
{
    public static class VisuElemNames
    {
        public const string ElementName_ComboBoxTable = "ComboBoxTable";
    }
}
