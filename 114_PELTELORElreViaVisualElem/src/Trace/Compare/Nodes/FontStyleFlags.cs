/*
 * Font style bits; members combine by OR, e.g. Italic|Bold = 3.
 */
using System;

namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes
{
    [Flags]
    internal enum FontStyleFlags:uint
    {
        Regular     = 0,
        Italic      = 1,
        Bold        = 2,
        Underline   = 4,
        Strikeout   = 8
    }
}
