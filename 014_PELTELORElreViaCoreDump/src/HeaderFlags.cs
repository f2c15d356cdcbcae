/*
 * Bit flags kept in a header byte; a value of 3 sets both.
 */
using System;

namespace PELTELOR.ElreVia.CoreDump
{
    [Flags]
    internal enum HeaderFlags : byte
    {
        MOTOROLA_BYTE_ORDER = 1,
        STATE_HALT_ON_BP = 2,
    }
}
