// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualObject
{
    public class FontFlagUtilities
    {
        public static FontStyle FontStyleFromFontStyleFlags(uint uFontStyle)
        {
            throw new NotImplementedException();
        }
    }
}
