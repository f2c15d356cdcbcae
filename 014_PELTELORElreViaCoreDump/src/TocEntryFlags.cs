/*
 * Byte flags for a table-of-contents entry. None is zero, and Invalid and Incomplete can be
 * combined.
 */
using System;

namespace PELTELOR.ElreVia.CoreDump
{
    [Flags]
    internal enum TocEntryFlags : byte
    {
        None = 0,
        Invalid = 1,
        Incomplete = 2,
    }
}
