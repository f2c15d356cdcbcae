// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core.Components
{
    public class FontPicker : Control
    {
        public FontPicker(IEnumerable<INamedFontDescription> namedFonts)
        {
        }
        public IFontDescription ExplicitFontSelection { get; set; }

        public INamedFontDescription NamedFontSelection { get; set; }

        public Size Size { get; set; }

        public Point Location { get; set; }
    }
}
