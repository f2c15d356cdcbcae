// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.Utilities
{
    public interface ISecSyn : IEntrySyn
    {
        IList<IEntrySyn> Entries { get; }

        string Target { get; }
    }
}
