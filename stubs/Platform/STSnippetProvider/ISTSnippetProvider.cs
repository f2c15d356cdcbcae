// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.STSnippetProvider
{
    public interface ISTSnippetProvider
    {
        string GetLanguageModelSnippet(ITextDocument textDocument, IScanner scanner);
    }
}
