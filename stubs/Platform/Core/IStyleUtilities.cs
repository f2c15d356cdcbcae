// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IStyleUtilities
    {
        System.Collections.Generic.ICollection<PELTELOR.ElreVia.VisualStyles.IVisualizationStyleEntry> FilterStyleEntries(PELTELOR.ElreVia.VisualStyles.IVisualizationStyle style, object color);

        PELTELOR.ElreVia.VisualStyles.IVisualizationStyle DeriveStyle(int nProjectHandle, System.Guid gdVisu, out string stStyle);
    }
}
