// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IAttributes
    {
        string GetAttributeValue(string tableColumnDefinition_MarkNode_ConfigurationDefault);

        bool HasAttribute(string acceptsTextListEnum);
    }
}
