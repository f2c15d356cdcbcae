// Stand-in for the platform (declared from what its callers use): flags of a data area of the
// language model (IArea2.Flags).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    [Flags]
    public enum LanguageModelAreaFlags : ushort
    {
        None = 0,
        InitArea = 0x1
    }
}
