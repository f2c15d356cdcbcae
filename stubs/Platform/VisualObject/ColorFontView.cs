// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualObject
{
    public class ColorFontView
    {
        public ColorFontView(System.Drawing.Color c, System.Drawing.Font f)
        {
        }
        public System.Drawing.Font Font { get; set; }

        public System.Drawing.Color Color { get; set; }

        public string FontName { get; set; }

        public string WindowsFontName { get; set; }

        public PELTELOR.ElreVia.VisualObject.ColorFontView Clone()
        {
            throw new System.NotImplementedException();
        }
    }
}
