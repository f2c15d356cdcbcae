// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IStructuredLanguageModelContentProvider
    {
        void AddLanguageModelContent(PELTELOR.ElreVia.Core.LanguageModel.ILanguageModel result, PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelBuilder3 lmbuilder3);
    }
}
