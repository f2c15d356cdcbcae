// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IObjectWithImportDependencies
    {
        IEnumerable<IPSObjectStreamEntry> GetAdditionalEntriesToImport(IEnumerable<IPSObjectStreamEntry> entries);
    }
}
