// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IShiftTimeSync1
    {
        int Value { get; }

        int Factor { get; }

        bool FactorSpecified { get; }
    }
}
