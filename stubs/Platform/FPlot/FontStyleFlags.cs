// Stand-in for the platform's plot library: font style flags (the values of System.Drawing.FontStyle).
using System;

namespace PELTELOR.ElreVia.FPlot
{
    [Flags]
    public enum FontStyleFlags : ushort
    {
        Regular = 0,
        Bold = 1,
        Italic = 2,
        Underline = 4,
        Strikeout = 8
    }
}
