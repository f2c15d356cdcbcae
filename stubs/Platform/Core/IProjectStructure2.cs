// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public interface IProjectStructure2 : IProjectStructure
    {
        /// <summary>The changes of a compound action, once it has ended.</summary>
        event EventHandler<PSChangedEventArgs> TransactionCompleted;
    }
}
