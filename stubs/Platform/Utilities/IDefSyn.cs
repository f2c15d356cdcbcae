// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IDefSyn : IEntrySyn
    {
        IList<IMToken> ValTokens { get; }
    }
}
