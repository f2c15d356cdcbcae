// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.Core
{
    public interface IStyleUtilities
    {
        ICollection<IVisualizationStyleEntry> FilterStyleEntries(IVisualizationStyle style, object color);

        IVisualizationStyle DeriveStyle(int nProjectHandle, Guid gdVisu, out string stStyle);
    }
}
