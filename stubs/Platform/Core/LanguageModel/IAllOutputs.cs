// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IAllOutputs
    {
        object FirstOrDefault(System.Action<object> arg0);

        PELTELOR.ElreVia.Core.LanguageModel.IFirst First();

        bool Any();
    }
}
