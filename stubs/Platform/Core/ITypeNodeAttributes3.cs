// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core
{
    public interface ITypeNodeAttributes3 : ITypeNodeAttributes2
    {
        bool HasAttribute(CommonAttributes ca, uint currentLanguagemodelVersion, out bool bIsDefault);
    }
}
