// Stand-in for the platform (declared from what its callers use): the access of a property item.
namespace PELTELOR.ElreVia.Core.Components
{
    public enum PropertyAccess
    {
        ReadWrite,
        ReadOnly
    }
}
