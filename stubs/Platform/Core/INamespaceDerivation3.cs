// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core
{
    public interface INamespaceDerivation3 : INamespaceDerivation2
    {
        IEnumerable<string[]> GetAllNameSpacesShortestFirst(string stLibId);
    }
}
