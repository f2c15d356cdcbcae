// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class ColorOrNamedColor
    {
        public ColorOrNamedColor(System.Drawing.Color black)
        {
        }
        public System.Drawing.Color Color { get; set; }

        public object[] NamedColor { get; set; }
    }
}
