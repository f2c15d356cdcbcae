// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IInitialValueProvider
    {
        object GetInitialValue(PELTELOR.ElreVia.VisualElem.IBasicTypeNode basicTypeNode);
    }
}
