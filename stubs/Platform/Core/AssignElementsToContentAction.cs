// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.Core
{
    public class AssignElementsToContentAction
    {
        public AssignElementsToContentAction(object Content, object Content1, IVisualElementIdentification[] newElements, object elements)
        {
        }
    }
}
