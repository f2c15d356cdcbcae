// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualObject
{
    public class ColorFontView
    {
        public ColorFontView(Color c, Font f)
        {
        }
        public Font Font { get; set; }

        public Color Color { get; set; }

        public string FontName { get; set; }

        public string WindowsFontName { get; set; }

        public ColorFontView Clone()
        {
            throw new NotImplementedException();
        }
    }
}
