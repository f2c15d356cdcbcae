// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core
{
    public interface IVisualElementInputInformation4 : IVisualElementInputInformation3
    {
        string GetAttributeValue(string arg0);

        bool HasAttribute(string arg0);
    }
}
