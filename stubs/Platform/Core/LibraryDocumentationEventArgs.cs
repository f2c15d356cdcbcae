// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class LibraryDocumentationEventArgs : System.EventArgs
    {
        public string Message { get; set; }

        public object Status { get; set; }
    }
}
