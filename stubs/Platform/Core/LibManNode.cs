// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class LibManNode
    {
        public LibManNode(PELTELOR.ElreVia.Core.LibManNode parentNode, object id, PELTELOR.ElreVia.LibManObject.IManagedLibrary managedLibrary)
        {
        }
        public object RecursionNode { get; set; }
    }
}
