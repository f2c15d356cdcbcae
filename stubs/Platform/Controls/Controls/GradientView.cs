// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class GradientView
    {
        public GradientView(PELTELOR.ElreVia.Controls.Controls.ColorOrNamedColor col1, PELTELOR.ElreVia.Controls.Controls.ColorOrNamedColor col2, int angle, System.Drawing.Point center, PELTELOR.ElreVia.PropertyView.GradientLookType gradientType, int useColors, int brightness, PELTELOR.ElreVia.Controls.Controls.ColorOrNamedColor brightnessColor, object[][] namedColors)
        {
        }
        public int Angle { get; set; }

        public PELTELOR.ElreVia.PropertyView.GradientLookType GradientType { get; set; }

        public System.Drawing.Point Center { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.ColorOrNamedColor Color_Brightness { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.ColorOrNamedColor Color_2 { get; set; }

        public int UseTwoColors { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.ColorOrNamedColor Color_1 { get; set; }

        public object NamedColors { get; set; }

        public int Brightness { get; set; }
    }
}
