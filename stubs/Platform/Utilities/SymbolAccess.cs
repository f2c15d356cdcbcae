// Stand-in for the platform's symbol access rights (the symbol configuration's variables and its editor).
using System;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>Access rights of a symbol; the callers name the same bits under two names.</summary>
    [Flags]
    public enum SymbolAccess
    {
        None = 0,
        Read = 1,
        ReadOnly = Read,
        Write = 2,
        WriteOnly = Write,
        ReadWrite = Read | Write,
        Execute = 4,
        Executable = Execute
    }
}
