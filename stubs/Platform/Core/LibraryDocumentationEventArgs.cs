// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class LibraryDocumentationEventArgs : EventArgs
    {
        public string Message { get; set; }

        public object Status { get; set; }
    }
}
