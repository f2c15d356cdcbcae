// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElemRepository
{
    public interface IVisualElementIdentification5 : PELTELOR.ElreVia.VisualElem.IVisualElementIdentification4
    {
        bool HasAttribute(string attrName);

        string GetAttributeValue(string attrName);
    }
}
