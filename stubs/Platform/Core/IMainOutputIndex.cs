// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IMainOutputIndex
    {
        int Value { get; }

        bool HasValue { get; }
    }
}
