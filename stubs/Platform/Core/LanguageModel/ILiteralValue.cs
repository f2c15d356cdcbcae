// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILiteralValue
    {
        ulong UnsignedLong { get; }

        KindOfLiteral KindOf { get; }

        long SignedLong { get; }

        bool Bool { get; }

        double Float { get; }

        string String { get; }

        object GetUnsignedLong(out object ulValue);

        object GetSignedLong(out object value);

        int GetInt(ref bool unsigned);

        object GetString(ref bool ok);

        object GetFloat(ref bool ok);

        object GetBoolV(ref bool ok);
    }
}
