// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IStructuredLanguageModelSnippetProvider
    {
        ISequenceStatement GetStructuredImplementationSnippet(ILanguageModelBuilder builder);

        ISequenceStatement GetStructuredDeclarationSnippet(ILanguageModelBuilder builder, out Operator leftOperator, out string structuredDeclarationsInitCode);
    }
}
