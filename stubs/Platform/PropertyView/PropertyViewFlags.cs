// Stand-in for the platform (declared from what its callers use): bits of a property view node's
// AdditionalFlag (the node shows an edit button).
namespace PELTELOR.ElreVia.PropertyView
{
    public static class PropertyViewFlags
    {
        public const int WithEditbutton = 4;
    }
}
