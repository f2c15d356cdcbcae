// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelList
    {
        void AddLanguageModel(string lmObject);
    }
}
