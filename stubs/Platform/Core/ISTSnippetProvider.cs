// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ISTSnippetProvider
    {
        string GetLanguageModelSnippet(PELTELOR.ElreVia.TextDocument.ITextDocument textDocument, PELTELOR.ElreVia.Core.LanguageModel.IScanner scanner);
    }
}
