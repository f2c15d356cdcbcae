// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class NWLStructuredDeclarationSnippetProvider
    {
        public NWLStructuredDeclarationSnippetProvider(PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelBuilder5 builder5, PELTELOR.ElreVia.Core.Objects.IObject ownerObject, object none)
        {
        }
        public PELTELOR.ElreVia.Core.LanguageModel.ISequenceStatement Result { get; set; }

        public bool AttributeInstanceVarDeclared { get; set; }
    }
}
