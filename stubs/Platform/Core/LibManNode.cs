// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.Core
{
    public class LibManNode
    {
        public LibManNode(LibManNode parentNode, object id, IManagedLibrary managedLibrary)
        {
        }
        public object RecursionNode { get; set; }
    }
}
