// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core
{
    public class DocumentationProvider
    {
        public static string DEFAULT_CULTURE { get; set; }

        public static string GetLibraryDocumentationRoot(string title, string company, object arg2)
        {
            throw new NotImplementedException();
        }

        public static void Unzip(ChunkedMemoryStream stream, string arg1)
        {
            throw new NotImplementedException();
        }
        public object GetNewestVersion(string docPath)
        {
            throw new NotImplementedException();
        }

        public string LibraryRootPath(object displayName, out int libId, out string prjId, out string docProvDefPath, out Version version)
        {
            throw new NotImplementedException();
        }
    }
}
