// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IPreCompileContext2 : PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext
    {
        string LibraryPath { get; }

        object CreatePrecompileScope(System.Guid empty);
    }
}
