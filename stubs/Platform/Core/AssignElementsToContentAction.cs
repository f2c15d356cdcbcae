// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class AssignElementsToContentAction
    {
        public AssignElementsToContentAction(object Content, object Content1, PELTELOR.ElreVia.VisualElemRepository.IVisualElementIdentification[] newElements, object elements)
        {
        }
    }
}
