// Stand-in for the platform's zip library: the general purpose flags of a zip entry.
using System;

namespace PELTELOR.ElreVia.Utilities
{
    [Flags]
    public enum GeneralBitFlags
    {
        None = 0,
        UnicodeText = 0x0800
    }
}
