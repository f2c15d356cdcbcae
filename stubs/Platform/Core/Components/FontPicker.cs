// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class FontPicker : System.Windows.Forms.Control
    {
        public FontPicker(System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.VisualElem.INamedFontDescription> namedFonts)
        {
        }
        public PELTELOR.ElreVia.VisualElem.IFontDescription ExplicitFontSelection { get; set; }

        public PELTELOR.ElreVia.VisualElem.INamedFontDescription NamedFontSelection { get; set; }

        public System.Drawing.Size Size { get; set; }

        public System.Drawing.Point Location { get; set; }
    }
}
