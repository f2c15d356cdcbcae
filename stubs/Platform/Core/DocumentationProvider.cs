// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class DocumentationProvider
    {
        public static string DEFAULT_CULTURE { get; set; }

        public static string GetLibraryDocumentationRoot(string title, string company, object arg2)
        {
            throw new System.NotImplementedException();
        }

        public static void Unzip(PELTELOR.ElreVia.Utilities.ChunkedMemoryStream stream, string arg1)
        {
            throw new System.NotImplementedException();
        }
        public object GetNewestVersion(string docPath)
        {
            throw new System.NotImplementedException();
        }

        public string LibraryRootPath(object displayName, out int libId, out string prjId, out string docProvDefPath, out System.Version version)
        {
            throw new System.NotImplementedException();
        }
    }
}
