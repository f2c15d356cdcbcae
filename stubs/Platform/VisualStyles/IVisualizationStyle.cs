// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualStyles
{
    public interface IVisualizationStyle : IStyle
    {
        IIdentification Identification { get; }

        IEnumerable<IVisualizationStyleEntry> StyleEntries { get; }

        ILocalization Localization { get; }

        bool TryGetEntry(string identifier, out IVisualizationStyleEntry entry);
    }
}
