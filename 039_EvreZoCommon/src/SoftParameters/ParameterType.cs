/*
 * Lists the data types a soft parameter can have, with explicit values; the numbering skips 13 to
 * 15 and 17, so the values are not contiguous.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.SoftParameters
{
    [TypeGuid("{8D6A8A9D-9D8D-4392-9411-82CA245D316D}")]
    public enum ParameterType
    {
        BOOL = 0,
        SINT = 1,
        INT = 2,
        DINT = 3,
        USINT = 4,
        UINT = 5,
        UDINT = 6,
        REAL = 7,
        BYTE = 8,
        WORD = 9,
        DWORD = 10,
        STRING = 11,
        ENUM = 12,
        TIME = 16,
        TIME_OF_DAY = 18,
        DATE = 19,
        DATE_AND_TIME = 20
    }
}
