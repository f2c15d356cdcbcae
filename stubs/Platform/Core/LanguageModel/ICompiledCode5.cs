// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICompiledCode5 : ICompiledCode4
    {
        void FinishRelocations(ICompileContext comcon);
    }
}
