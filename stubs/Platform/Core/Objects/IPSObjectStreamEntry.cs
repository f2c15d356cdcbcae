// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IPSObjectStreamEntry
    {
        IObject Object { get; }

        bool IsRoot { get; }

        Guid ObjectGuid { get; }

        /// <summary>The object the entry's object was below (Guid.Empty: at the top).</summary>
        Guid ParentSVNodeGuid { get; }

        string Name { get; }
    }
}
