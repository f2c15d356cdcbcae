/*
 * Read-only view of dump header fields: byte order, breakpoint halt state and two Guids.
 */
using System;

namespace PELTELOR.ElreVia.CoreDump
{
    internal interface ICoreDumpHeader
    {
        bool MotorolaByteOrder { get; }

        bool CreatedHaltingOnBreakpoint { get; }

        Guid CodeId { get; }

        Guid DataId { get; }
    }
}
