// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IStructuredLanguageModelSnippetProvider
    {
        PELTELOR.ElreVia.Core.LanguageModel.ISequenceStatement GetStructuredImplementationSnippet(PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelBuilder builder);

        PELTELOR.ElreVia.Core.LanguageModel.ISequenceStatement GetStructuredDeclarationSnippet(PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelBuilder builder, out PELTELOR.ElreVia.Core.LanguageModel.Operator leftOperator, out string structuredDeclarationsInitCode);
    }
}
