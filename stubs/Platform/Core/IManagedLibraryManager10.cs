// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IManagedLibraryManager10 : PELTELOR.ElreVia.Core.IManagedLibraryManager9
    {
        PELTELOR.ElreVia.Core.ILibraryDocumentationProvider DocumentationProvider { get; }
    }
}
