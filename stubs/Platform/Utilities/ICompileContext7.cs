// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface ICompileContext7 : PELTELOR.ElreVia.Core.LanguageModel.ICompileContext6
    {
    }
}
