// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core
{
    public interface INamespaceBuilder
    {
        List<string[]> GetAllNameSpacesShortestFirst(string stLibId);

        string[] GetNamespaceFromLibraryIdAsArray(string stLibId, bool bCheckVersion);
    }
}
