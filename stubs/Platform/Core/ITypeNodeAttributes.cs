// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ITypeNodeAttributes
    {
        string GetAttributeValue(string strAttrName);

        bool HasAttribute(string strAttrName);
    }
}
