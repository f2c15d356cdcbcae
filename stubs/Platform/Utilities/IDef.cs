// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Utilities
{
    public interface IDef : IEntry
    {
        object Value { get; }

        IDefSyn DefSyn { get; }
    }
}
