// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElem11 : IVisualElem10
    {

        ITypeNodeTree GetDescriptionTree(VisualTargetType real);
    }
}
