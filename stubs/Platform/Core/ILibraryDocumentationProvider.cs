// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ILibraryDocumentationProvider
    {
        event System.EventHandler<PELTELOR.ElreVia.Core.LibraryDocumentationEventArgs> DocumentationCreated;

        System.Uri GetLibraryDocumentation(string stDisplayName, System.Guid objectGuid, bool bForceCreation, PELTELOR.ElreVia.Core.IProgressCallback progressCallback);

        System.Uri TryGetLibraryDocumentation(string stDisplayName, System.Guid objectGuid, out bool bContemporaryDocExists, out System.Version libVersion4ContemporaryDocFile);
    }
}
