// Stand-in for the platform's colour-and-font value of the property view (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.PropertyView
{
    public class ColorFontView
    {
        public ColorFontView(Color c, Font f)
        {
            Color = c;
            Font = f;
        }

        public Font Font { get; set; }

        public Color Color { get; set; }

        public string FontName { get; set; }

        public string WindowsFontName { get; set; }

        public ColorFontView Clone()
        {
            return (ColorFontView)MemberwiseClone();
        }
    }
}
