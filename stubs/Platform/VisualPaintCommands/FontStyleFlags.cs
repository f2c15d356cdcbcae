// Stand-in for the platform's additional font style flags (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
    [Flags]
    public enum FontStyleFlags : ushort
    {
        None = 0,
        Bold = 1,
        Italic = 2,
        Underline = 4,
        StrikeOut = 8,
        Light = 16,
        Medium = 32,
        Black = 64,
        Strikeout = StrikeOut
    }
}
