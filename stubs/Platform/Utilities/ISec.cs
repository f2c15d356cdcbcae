// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    public interface ISec : IEntry
    {
        ISecSyn SecSyn { get; }

        IEnumerable<IEntry> Entries { get; }
    }
}
