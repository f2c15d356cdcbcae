// Stand-in for the platform (declared from what its callers use).
// The parts name some values in several spellings; those are one value.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public enum KindOfLiteral
    {
        Signed,
        Unsigned,
        LT_SIGNED,
        LT_UNSIGNED,
        Bool,
        Float,
        Int,
        String,
        UInt,
        BOOL,
        SIGNED,
        UNSIGNED,
        FLOAT,
        STRING,
        B_BOOLEAN,
        REAL,
        INTEGER,
        UNDEFINED,
        Time,
        SignedInt,
        UnsignedInt,
        Double,
        BoolValue,
        SignedLongType = Signed,
        BoolType = Bool,
        UnsignedLongType = Unsigned,
        StringType = String,
        FloatType = Float,
        UnsignedLong = Unsigned,
        SignedLong = Signed,
        KindOfSigned = Signed,
        KindOfUnsigned = Unsigned,
        Integer = Signed,
        UnsignedInteger = Unsigned
    }
}
