// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VarDeclObject
{
    /// <summary>
    /// The declaration part of an object; its text goes into the language model as the
    /// declaration snippet.
    /// </summary>
    public interface IVarDeclObject : IEmbeddedObject, ILanguageModelSnippetProvider
    {
        void HandleRenamed();

        string CheckVarDeclaration(IVarDeclaration declaration, string stProperty);

        void Declare(IVarDeclaration declaration);
    }
}
