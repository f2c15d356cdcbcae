// Stand-in for the platform's device object: the access right of a parameter or data element,
// read and write as flags. The parts spell the same rights in several ways; each spelling names
// one value.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
    [Flags]
    public enum AccessRight
    {
        None = 0,
        Read = 1,
        Write = 2,
        ReadWrite = Read | Write,
        Force = 4,
        ONLINE = 8,

        NONE = None,
        none = None,
        noneAR = None,
        NoAccess = None,
        Invisible = None,
        read = Read,
        rtRead = Read,
        arRead = Read,
        AR_READ = Read,
        ReadOnly = Read,
        readonlyAR = Read,
        ReadAccess = Read,
        write = Write,
        wt = Write,
        arWrite = Write,
        WriteOnly = Write,
        Readwrite = ReadWrite,
        readWrite = ReadWrite,
        rtFull = ReadWrite,
        AR_READWRITE = ReadWrite,
        ReadAndWrite = ReadWrite,
        arReadWrite = ReadWrite,
        ReadWriteAccess = ReadWrite,
        readwriteAR = ReadWrite,
        AccessRW = ReadWrite,
        axReadWrite = ReadWrite,
        rw = ReadWrite,
        all = ReadWrite,
        Max = ReadWrite,
        masterRW = ReadWrite,
        configurationRW = ReadWrite,
        axReadWriteForce = ReadWrite | Force
    }
}
