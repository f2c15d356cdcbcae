// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IProjectStructure4 : IProjectStructure3
    {
        event EventHandler<PSAbortEventArgs> TransactionAborted;

    }
}
