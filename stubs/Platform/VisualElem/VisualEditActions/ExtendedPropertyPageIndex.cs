// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem.VisualEditActions
{
    public enum ExtendedPropertyPageIndex
    {
        PlugInProperties
    }
}
