// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IWebVisualizationXmlGenerator2 : PELTELOR.ElreVia.VisualElem.IWebVisualizationXmlGenerator
    {
        PELTELOR.ElreVia.Core.LanguageModel.ICompiledType DetermineResultType(string stRPN);

        string AddNormalizedComplexVariable(string assignStr);
    }
}
