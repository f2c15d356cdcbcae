// Stand-in for the platform (declared from what its callers use).
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Utilities
{
    public class SyntaxStyle
    {
        public SyntaxStyle(Properties properties, Color foldLineForegroundColor, Color foldLineBackgroundColor, FontStyle foldLineFontStyle)
        {
        }
    }
}
