// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public interface IProjectStructure2 : IProjectStructure
    {
        event EventHandler<PSChangedEventArgs> TransactionCompleted;
    }
}
