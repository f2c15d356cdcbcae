// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IJumpTable
    {
        int Count { get; }

        long End { get; }

        long Start { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IExprement this[int i] { get; }
    }
}
