// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface IHasVarDeclaration
    {
        void AddToLanguageModel(ILanguageModelBuilder3 builder, ILanguageModel result);
    }
}
