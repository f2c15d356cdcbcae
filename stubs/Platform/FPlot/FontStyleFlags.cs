// Stand-in for the platform's plot library: the style flags of a font, the bits of
// System.Drawing.FontStyle; they convert to and from that style and its number.
using System.Drawing;

namespace PELTELOR.ElreVia.FPlot
{
    public struct FontStyleFlags
    {
        private readonly ushort _flags;

        private FontStyleFlags(ushort flags)
        {
            _flags = flags;
        }

        public static implicit operator FontStyleFlags(int flags) { return new FontStyleFlags((ushort)flags); }

        public static explicit operator FontStyleFlags(ushort flags) { return new FontStyleFlags(flags); }

        public static explicit operator uint(FontStyleFlags style) { return style._flags; }

        public static implicit operator FontStyle(FontStyleFlags style) { return (FontStyle)style._flags; }

        public static bool operator ==(FontStyleFlags a, FontStyleFlags b) { return a._flags == b._flags; }

        public static bool operator !=(FontStyleFlags a, FontStyleFlags b) { return a._flags != b._flags; }

        public override bool Equals(object obj) { return obj is FontStyleFlags && ((FontStyleFlags)obj)._flags == _flags; }

        public override int GetHashCode() { return _flags; }

        public override string ToString() { return ((FontStyle)_flags).ToString(); }
    }
}
