// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class NamespaceBuilder
    {
        public NamespaceBuilder(object projectHandle, object parentObjectGuid)
        {
        }
    }
}
