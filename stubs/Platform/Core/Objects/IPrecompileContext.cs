// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IPrecompileContext
    {
        PELTELOR.ElreVia.Core.LanguageModel.IPrecompileScope CreatePrecompileScope(System.Guid empty);
    }
}
