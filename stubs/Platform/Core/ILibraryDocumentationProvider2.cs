// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ILibraryDocumentationProvider2 : PELTELOR.ElreVia.Core.ILibraryDocumentationProvider
    {
        System.Uri TryGetLibraryDocumentationSpecificVersion(string stDisplayName, System.Guid objectGuid, ref bool bContemporaryDocExists);
    }
}
