// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface INamespaceDerivation3 : PELTELOR.ElreVia.Core.INamespaceDerivation2
    {
        System.Collections.Generic.IEnumerable<string[]> GetAllNameSpacesShortestFirst(string stLibId);
    }
}
