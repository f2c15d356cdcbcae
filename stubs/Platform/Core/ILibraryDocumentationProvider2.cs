// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public interface ILibraryDocumentationProvider2 : ILibraryDocumentationProvider
    {
        Uri TryGetLibraryDocumentationSpecificVersion(string stDisplayName, Guid objectGuid, ref bool bContemporaryDocExists);
    }
}
