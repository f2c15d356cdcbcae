// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public interface ILibraryDocumentationProvider
    {
        event EventHandler<LibraryDocumentationEventArgs> DocumentationCreated;

        Uri GetLibraryDocumentation(string stDisplayName, Guid objectGuid, bool bForceCreation, IProgressCallback progressCallback);

        Uri TryGetLibraryDocumentation(string stDisplayName, Guid objectGuid, out bool bContemporaryDocExists, out Version libVersion4ContemporaryDocFile);
    }
}
