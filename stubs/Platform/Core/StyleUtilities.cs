// Stand-in for the platform's style utilities (the visualization styles plug-in is not in this repo).
// A visualization's style is the installed style its visualization manager selects; this host installs
// none, so no style is derived and the visual elements fall back to their plain colours and fonts.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.Core
{
    [TypeGuid("{7E7C31CB-C794-49bf-9B2C-A600D0E832E8}")]
    [SystemInterface("PELTELOR.ElreVia.Core.IStyleUtilities")]
    public class StyleUtilities : IStyleUtilities
    {
        /// <summary>The entries of the style of the given entry type.</summary>
        public ICollection<IVisualizationStyleEntry> FilterStyleEntries(IVisualizationStyle style, object type)
        {
            return style.StyleEntries.Where(entry => Equals(entry.Type, type)).ToList();
        }

        /// <summary>No style is installed here: none is derived and no style name is given.</summary>
        public IVisualizationStyle DeriveStyle(int nProjectHandle, Guid gdVisu, out string stStyle)
        {
            stStyle = null;
            return null;
        }
    }
}
