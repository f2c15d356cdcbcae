// Stand-in for the platform (declared from what its callers use): bits of a property view node's
// AdditionalFlag (the node is invalid; 114's sentinel node sets the same bit as the value 1).
namespace PELTELOR.ElreVia.PropertyView
{
    public static class AdditionalFlags
    {
        public const int Invalid = 1;
    }
}
