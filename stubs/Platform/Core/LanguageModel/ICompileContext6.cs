// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICompileContext6 : PELTELOR.ElreVia.Core.ICompileContext5
    {
        PELTELOR.ElreVia.Utilities.IMemoryManager GetMemoryManager(ushort arg0);
    }
}
