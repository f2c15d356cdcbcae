// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class NamespaceBuilder_Before351
    {
        public NamespaceBuilder_Before351(object parentObjectGuid)
        {
        }
    }
}
