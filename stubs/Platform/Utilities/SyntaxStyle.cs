// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class SyntaxStyle
    {
        public SyntaxStyle(PELTELOR.ElreVia.Controls.Controls.Properties properties, System.Drawing.Color foldLineForegroundColor, System.Drawing.Color foldLineBackgroundColor, System.Drawing.FontStyle foldLineFontStyle)
        {
        }
    }
}
