// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IHasVarDeclaration
    {
        void AddToLanguageModel(object arg0, PELTELOR.ElreVia.Core.LanguageModel.ILanguageModel result);
    }
}
