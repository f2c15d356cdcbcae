// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IPreCompileUtilities10 : PELTELOR.ElreVia.Utilities.IPreCompileUtilities9
    {
        bool IsQualifiedOnly(PELTELOR.ElreVia.Core.LanguageModel.IUserdefType type, PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext12 arg1, out string typeName);
    }
}
