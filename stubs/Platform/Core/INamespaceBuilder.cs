// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface INamespaceBuilder
    {
        System.Collections.Generic.List<string[]> GetAllNameSpacesShortestFirst(string stLibId);

        string[] GetNamespaceFromLibraryIdAsArray(string stLibId, bool bCheckVersion);
    }
}
