// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualObject
{
    public class FontFlagUtilities
    {
        public static System.Drawing.FontStyle FontStyleFromFontStyleFlags(uint uFontStyle)
        {
            throw new System.NotImplementedException();
        }
    }
}
