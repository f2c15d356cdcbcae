// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Storage
{
    public interface IStructuredLanguageModelList
    {
        void Add(PELTELOR.ElreVia.Core.LanguageModel.ILanguageModel result);
    }
}
