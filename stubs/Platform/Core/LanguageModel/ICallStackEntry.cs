// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICallStackEntry
    {
        PELTELOR.ElreVia.Core.LanguageModel.IDataLocation LocationPOU { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IDataLocation LocationInstance { get; }
    }
}
