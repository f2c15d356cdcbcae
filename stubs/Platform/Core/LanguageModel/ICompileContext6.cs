// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICompileContext6 : ICompileContext5
    {
        IMemoryManager GetMemoryManager(ushort arg0);
    }
}
