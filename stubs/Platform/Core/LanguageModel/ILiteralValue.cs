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

        void GetUnsignedLong(out ulong ulValue);

        void GetSignedLong(out long lValue);

        ulong GetUnsignedLong(ref bool bOk);

        long GetSignedLong(ref bool bOk);

        int GetInt(ref bool bOk);

        object GetString(ref bool ok);

        object GetFloat(ref bool ok);

        object GetBoolV(ref bool ok);
    }
}
