// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface IJumpTable
    {
        int Count { get; }

        long End { get; }

        long Start { get; }

        IExprement this[int i] { get; }
    }
}
