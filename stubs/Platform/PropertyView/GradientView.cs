// Stand-in for the platform (declared from what its callers use).
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.PropertyView
{
    public class GradientView
    {
        public GradientView(ColorOrNamedColor col1, ColorOrNamedColor col2, int angle, Point center, GradientLookType gradientType, int useColors, int brightness, ColorOrNamedColor brightnessColor, object[][] namedColors)
        {
            Color_1 = col1;
            Color_2 = col2;
            Angle = angle;
            Center = center;
            GradientType = gradientType;
            UseTwoColors = useColors;
            Brightness = brightness;
            Color_Brightness = brightnessColor;
            NamedColors = namedColors;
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
