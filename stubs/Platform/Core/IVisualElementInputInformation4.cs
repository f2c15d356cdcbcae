// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisualElementInputInformation4 : PELTELOR.ElreVia.VisualElem.IVisualElementInputInformation3
    {
        string GetAttributeValue(string arg0);

        bool HasAttribute(string arg0);
    }
}
