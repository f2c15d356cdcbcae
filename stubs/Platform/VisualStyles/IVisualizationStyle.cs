// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualStyles
{
    public interface IVisualizationStyle : PELTELOR.ElreVia.Core.IStyle
    {
        PELTELOR.ElreVia.VisualStyles.IIdentification Identification { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.VisualStyles.IVisualizationStyleEntry> StyleEntries { get; }

        PELTELOR.ElreVia.VisualStyles.ILocalization Localization { get; }

        bool TryGetEntry(string identifier, out PELTELOR.ElreVia.VisualStyles.IVisualizationStyleEntry entry);
    }
}
