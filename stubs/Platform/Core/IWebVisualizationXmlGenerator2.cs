// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core
{
    public interface IWebVisualizationXmlGenerator2 : IWebVisualizationXmlGenerator
    {
        ICompiledType DetermineResultType(string stRPN);

        string AddNormalizedComplexVariable(string assignStr);
    }
}
