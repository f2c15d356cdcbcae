// Stand-in for the platform (declared from what its callers use).
using System.Drawing;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class GradientView
    {
        public GradientView(ColorOrNamedColor col1, ColorOrNamedColor col2, int angle, Point center, GradientLookType gradientType, int useColors, int brightness, ColorOrNamedColor brightnessColor, object[][] namedColors)
        {
        }
        public int Angle { get; set; }

        public GradientLookType GradientType { get; set; }

        public Point Center { get; set; }

        public ColorOrNamedColor Color_Brightness { get; set; }

        public ColorOrNamedColor Color_2 { get; set; }

        public int UseTwoColors { get; set; }

        public ColorOrNamedColor Color_1 { get; set; }

        public object NamedColors { get; set; }

        public int Brightness { get; set; }
    }
}
