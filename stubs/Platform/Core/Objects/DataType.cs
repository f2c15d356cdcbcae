// Stand-in for the platform: the base data type of a device parameter's type (its IEC base type,
// or a structure, array, enumeration or bit field type).
namespace PELTELOR.ElreVia.Core.Objects
{
    public enum DataType
    {
        Unknown,
        BOOL,
        BIT,
        BYTE,
        WORD,
        DWORD,
        LWORD,
        SINT,
        USINT,
        INT,
        UINT,
        DINT,
        UDINT,
        LINT,
        ULINT,
        REAL,
        LREAL,
        STRING,
        WSTRING,
        TIME,
        DATE,
        TOD,
        DT,
        STRUCT,
        ARRAY,
        ENUM,
        BITFIELD
    }
}
