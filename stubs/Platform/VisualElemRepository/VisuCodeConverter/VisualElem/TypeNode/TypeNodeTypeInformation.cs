// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter.VisualElem.TypeNode
{
    public class TypeNodeTypeInformation
    {
        public TypeNodeTypeInformation(object basicTypeNode, string stLibraryPath)
        {
        }
    }
}
