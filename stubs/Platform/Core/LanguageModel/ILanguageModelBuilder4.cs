// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelBuilder4 : ILanguageModelBuilder3
    {

        IStatement ParseSTSnippet(object sTContent);
    }
}
