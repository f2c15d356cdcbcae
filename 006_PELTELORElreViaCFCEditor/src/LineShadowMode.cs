/*
 * Bit flags for the sides of a line's shadow; Full combines all four.
 */
using System;

namespace PELTELOR.ElreVia.CFCEditor
{
    [Flags]
    enum LineShadowMode : byte
    {
        Above = 1 << 0,
        Below = 1 << 1,
        Left = 1 << 2,
        Right = 1 << 3,
        Full = Above | Below | Left | Right
    }
}
