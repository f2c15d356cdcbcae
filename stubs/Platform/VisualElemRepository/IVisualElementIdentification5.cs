// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public interface IVisualElementIdentification5 : IVisualElementIdentification4
    {
        bool HasAttribute(string attrName);

        string GetAttributeValue(string attrName);
    }
}
