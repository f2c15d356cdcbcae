// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ITypeNodeAttributes3 : PELTELOR.ElreVia.Core.ITypeNodeAttributes2
    {
        bool HasAttribute(PELTELOR.ElreVia.VisualElem.CommonAttributes ca, uint currentLanguagemodelVersion, out bool bIsDefault);
    }
}
