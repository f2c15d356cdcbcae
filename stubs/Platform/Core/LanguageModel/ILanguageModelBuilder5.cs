// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelBuilder5 : ILanguageModelBuilder4
    {
        IStatement ParseInterfaceSnippet(string arg0, bool arg1);
    }
}
