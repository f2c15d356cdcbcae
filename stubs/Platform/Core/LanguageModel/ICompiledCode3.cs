// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICompiledCode3 : ICompiledCode2
    {
        void ClearListEntries();
    }
}
