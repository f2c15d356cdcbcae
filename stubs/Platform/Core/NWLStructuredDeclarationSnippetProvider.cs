// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public class NWLStructuredDeclarationSnippetProvider
    {
        public NWLStructuredDeclarationSnippetProvider(ILanguageModelBuilder5 builder5, IObject ownerObject, object none)
        {
        }
        public ISequenceStatement Result { get; set; }

        public bool AttributeInstanceVarDeclared { get; set; }
    }
}
