// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ILibraryPlaceholderResolutionEx
    {
        string ResolvePlaceholder(System.Guid applicationObjectGuid, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace);
    }
}
