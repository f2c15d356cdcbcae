// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Utilities
{
    public interface IValue
    {
        string Value { get; set; }

        DPath second { get; }

        int first { get; }

        object KindOf { get; }

        object UnsignedLong { get; }

        object SignedLong { get; }

        object Float { get; }

        object Bool { get; }

        object SymbolicValue { get; }

        object Default { get; }
    }
}
