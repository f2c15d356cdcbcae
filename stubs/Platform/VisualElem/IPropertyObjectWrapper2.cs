// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IPropertyObjectWrapper2 : PELTELOR.ElreVia.Core.IPropertyObjectWrapper
    {
    }
}
