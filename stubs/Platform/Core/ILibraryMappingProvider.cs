// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ILibraryMappingProvider
    {
        string GetMapping(System.Guid applicationObjectGuid, string stPlaceholderName);
    }
}
