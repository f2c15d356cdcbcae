// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IStructuredLanguageModelContentProvider
    {
        void AddLanguageModelContent(ILanguageModel result, ILanguageModelBuilder3 lmbuilder3);
    }
}
