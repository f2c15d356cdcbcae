// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class ColorOrNamedColor
    {
        public ColorOrNamedColor(Color black)
        {
            Color = black;
        }
        public Color? Color { get; set; }

        public object[] NamedColor { get; set; }
    }
}
